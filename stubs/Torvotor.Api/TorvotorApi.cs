// Stand-in for the maker's catalogue API (Torvotor.Api): its server is replaced by a local XML file, read a frame after it is first asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Torvotor.Api
{
    public enum Errors { TIME_OUT, XML_PARSE, UNKNOWN }

    public class TorvotorApi : MonoBehaviour
    {
        /// <summary>The catalogue file's path is read from this environment variable, by default catalogue.xml beside the program.</summary>
        public const string CATALOGUE_VARIABLE = "TORVOTOR_CATALOGUE";
        static TorvotorApi instance;

        public static TorvotorApi Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("TorvotorApi");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TorvotorApi>();
                }
                return instance;
            }
        }

        public Installer.AppInstaller Installer { get; } = new Installer.AppInstaller();

        void Start()
        {
            string path = Environment.GetEnvironmentVariable(CATALOGUE_VARIABLE) ?? Path.Combine(AppContext.BaseDirectory, "catalogue.xml");
            try
            {
                var catalogue = XDocument.Load(path).Root;
                if (catalogue.Name != "apps")
                {
                    throw new XmlException("not a catalogue");
                }
                foreach (var app in catalogue.Elements("app"))
                {
                    Installer.Apps[(string)app.Attribute("name")] = new Installer.InstallerAppInfo((string)app.Attribute("name"), (string)app.Attribute("url"));
                }
                Installer.IsReady = true;
                Installer.OnInstallerReady?.Invoke();
            }
            catch (XmlException)
            {
                Installer.OnError?.Invoke(Errors.XML_PARSE);
            }
            catch (Exception)
            {
                Installer.OnError?.Invoke(Errors.UNKNOWN);
            }
        }

        /// <summary>Completes on a later frame with a blank icon named after the app.</summary>
        public void LoadIcon(Installer.InstallerAppInfo app, int size) { StartCoroutine(IconLoading(app)); }

        IEnumerator IconLoading(AppInfo app)
        {
            yield return null;
            app.IconSprite = new Sprite { name = app.AppName };
            app.IconWasLoaded();
        }
    }

    public class AppInfo
    {
        public string AppName { get; }
        public StoreInfo Store { get; }
        public Sprite IconSprite { get; internal set; }
        public event EventHandler OnIconWasLoaded;

        public AppInfo(string appName, string storeUrl)
        {
            AppName = appName;
            Store = new StoreInfo { StoreUrl = storeUrl };
        }

        internal void IconWasLoaded() { OnIconWasLoaded?.Invoke(this, EventArgs.Empty); }
    }

    public class StoreInfo
    {
        public string StoreUrl { get; internal set; }
    }
}

namespace Torvotor.Api.Installer
{
    public class InstallerAppInfo : AppInfo
    {
        public InstallerAppInfo(string appName, string storeUrl) : base(appName, storeUrl) { }
    }

    public class AppInstaller
    {
        public bool IsReady { get; internal set; }
        public Action OnInstallerReady;
        public Action<Errors> OnError;
        public Dictionary<string, InstallerAppInfo> Apps { get; } = new Dictionary<string, InstallerAppInfo>();
    }
}
