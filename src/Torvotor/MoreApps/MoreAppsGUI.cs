/*
 * Fills an arc-shaped horizontal list with app items, taken from the installer once it reports
 * ready. If after one and a half seconds the list holds at most one child, the items come instead
 * from a DefaultApps component in the scene. createListAsync instantiates one item per frame and
 * records each in itemsList, and RefreshList later swaps in an icon whenever the installer raises
 * an icon-loaded event for an item's AppInfo. createListAsync ends by calling initAppInfo, which
 * subscribes icon handlers and requests icons again but does not rebuild, because CreateList
 * returns once the list has children.
 */
using UnityEngine;
using Torvotor.Api;

namespace Torvotor.MoreApps
{
    using GUI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class MoreAppsGUI : MonoBehaviour
    {
        private const string PREFAB_PATH = "Prefabs/App";
        private const int ICON_SIZE = 300;
        /// <summary>
        /// Invoked synchronously inside Awake, since checkListItems runs up to its first yield when
        /// started, so a subscriber must be attached before Awake runs.
        /// </summary>
        public Action onGenerateListStart;
        /// <summary>
        /// Fires after each build's rebuild and before initAppInfo runs again; it fires once for
        /// the installer build and once more if the fallback also builds.
        /// </summary>
        public Action onGenerateListEnd;
        private MoreAppsItem prefab;
        /// <summary>
        /// Loads the prefab from Resources on first access and reuses the cached reference
        /// afterwards.
        /// </summary>
        private MoreAppsItem Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = Resources.Load<MoreAppsItem>(PREFAB_PATH);
                }
                return prefab;
            }
        }
        private TorvotorApi torvotorApi;
        private Api.Installer.AppInstaller appInstaller;
        private MoreAppsArcHorizontalList list;
        private List<MoreAppsItem> itemsList;
        private List<SimpleAppInfo> apps;

        void Awake()
        {
            torvotorApi = TorvotorApi.Instance;
            appInstaller = torvotorApi.Installer;
            list = FindObjectOfType<MoreAppsArcHorizontalList>();
            // Started before the installer check, so the fallback timer runs whether or not the
            // installer is already ready.
            StartCoroutine(checkListItems());


            if (appInstaller.IsReady)
            {
                initAppInfo();
            }
            else
            {
                // Assigned rather than added, replacing any handler already set on the installer.
                appInstaller.OnInstallerReady = CampaignerReady;
                appInstaller.OnError = CampaignerError;
            }
        }

        private void CampaignerError(Api.Errors error)
        {
            switch (error)
            {
                case Errors.TIME_OUT:
                case Errors.XML_PARSE:
                case Errors.UNKNOWN: break;
                default: break;
            }
        }

        private void CampaignerReady()
        {
            initAppInfo();
        }

        void generateDefaultList()
        {
            // Starts a build directly and skips CreateList's guard, so defaults are added even
            // when the list already holds one child.
            apps = new List<SimpleAppInfo>(FindObjectOfType<DefaultApps>().Apps);
            StartCoroutine(createListAsync());
        }

        void CreateList()
        {
            // Stops repeat builds, including the call that reaches here from initAppInfo at the
            // end of createListAsync.
            if (list.ListChildCounts != 0)
            {
                return;
            }
            StartCoroutine(createListAsync());
        }

        void initAppInfo()
        {
            apps = new List<SimpleAppInfo>();
            Debug.Log(appInstaller.Apps.Count);
            foreach (Api.Installer.InstallerAppInfo item in appInstaller.Apps.Values)
            {
                // createListAsync ends by calling initAppInfo again, so the handler is removed
                // before it is added to keep one per item.
                item.OnIconWasLoaded -= AppInstaller_OnImageLoaded;
                item.OnIconWasLoaded += AppInstaller_OnImageLoaded;
                // When the icon arrives, the item's event leads through AppInstaller_OnImageLoaded
                // to RefreshList.
                torvotorApi.LoadIcon(item, ICON_SIZE);
                // Built from the AppInfo, this takes name and store URL but no icon; the sprite is
                // set later on the item itself.
                apps.Add(new SimpleAppInfo(item));
            }
            CreateList();
        }

        void OnDestroy()
        {
            appInstaller.OnInstallerReady -= CampaignerReady;
            appInstaller.OnError -= CampaignerError;
            foreach (Api.Installer.InstallerAppInfo item in appInstaller.Apps.Values)
            {
                item.OnIconWasLoaded -= AppInstaller_OnImageLoaded;
            }
        }

        void AppInstaller_OnImageLoaded(object sender, EventArgs e)
        {
            if (sender != null)
            {
                RefreshList(sender as AppInfo);
            }
        }

        void RefreshList(AppInfo appInfo)
        {
            // Matches by AppInfo, so both copies made by the duplicating pass get the icon; items
            // built from defaults carry no AppInfo and are not matched.
            var result = itemsList.FindAll(p => p.SimpleAppInfo.AppInfo == appInfo);
            foreach (var item in result)
            {
                SetIconSprite(appInfo, item);
            }
        }

        void SetIconSprite(AppInfo appInfo, MoreAppsItem item)
        {
            if (item != null)
            {
                item.Icon = appInfo.IconSprite;
            }
        }

        void prepareToGenerateDefaultList()
        {
            // Cleared so that an installer becoming ready or failing later no longer reaches
            // initAppInfo or the error handler once the fallback has taken over.
            appInstaller.OnInstallerReady = null;
            appInstaller.OnError = null;
        }

        IEnumerator createListAsync()
        {
            // Kept across builds, so an installer item stays in it when the fallback adds defaults.
            if (itemsList == null)
            {
                itemsList = new List<MoreAppsItem>();
            }
            foreach (SimpleAppInfo item in apps)
            {
                var app = Instantiate(Prefab);
                app.SimpleAppInfo = item;
                list.AddElementToList(app.transform);
                itemsList.Add(app);
                // Adds one item per frame.
                yield return new WaitForEndOfFrame();
            }

            // With 0 or 2 children, the apps are added a second time, so 2 apps give 4 items; 0
            // apps add nothing, and a single child is left as it is.
            if (list.ListChildCounts < 3 && list.ListChildCounts != 1)
            {
                foreach (SimpleAppInfo item in apps)
                {
                    var app = Instantiate(Prefab);
                    app.SimpleAppInfo = item;
                    list.AddElementToList(app.transform);
                    itemsList.Add(app);
                    yield return new WaitForEndOfFrame();
                }
            }

            // Half-second pause before RebuildList lays out the added items.
            yield return new WaitForSeconds(0.5f);
            list.RebuildList();

            if (onGenerateListEnd != null)
            {
                onGenerateListEnd();
            }

            initAppInfo();
        }

        IEnumerator checkListItems()
        {
            if (onGenerateListStart != null)
            {
                onGenerateListStart();
            }
            yield return new WaitForSeconds(1.5f);
            // After 1.5 s, a list with zero or one child is treated as unfilled and is rebuilt
            // from the defaults.
            if (list.ListChildCounts == 0 || list.ListChildCounts == 1)
            {
                prepareToGenerateDefaultList();
                generateDefaultList();
            }
        }

    }
}
