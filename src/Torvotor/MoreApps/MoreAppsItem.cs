/*
 * Represents one tappable app entry and the plain data it displays. MoreAppsItem copies name and
 * icon from a SimpleAppInfo into a child Text and SpriteRenderer found by fixed paths. It tints
 * the icon and its Light child, and opens the app's URL when its ReleaseGesture fires.
 * SimpleAppInfo is built either from an installer AppInfo, taking name and store URL, or from
 * explicit name, URL and sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using System;
using Torvotor.Api;

namespace Torvotor.MoreApps {
    public class MoreAppsItem : MonoBehaviour {

        private ReleaseGesture _releaseGesture;
        /// <summary>
        /// Looks up the gesture in the children on first use and caches it.
        /// </summary>
        private ReleaseGesture releaseGesture
        {
            get
            {
                if (_releaseGesture == null)
                {
                    _releaseGesture = GetComponentInChildren<ReleaseGesture>();
                }
                return _releaseGesture;
            }
        }

        SimpleAppInfo simpleAppInfo;
        public SimpleAppInfo SimpleAppInfo
        {
            get { return simpleAppInfo; }
            set
            {
                simpleAppInfo = value;

                // Here name is the private Text field, which hides the inherited Component.name;
                // both children are looked up on first assignment and cached.
                if (name == null)
                {
                    name = transform.FindChild("App/AppName/Text").GetComponent<Text>();
                }

                if (icon == null)
                {
                    icon = transform.FindChild("App/Icon").GetComponent<SpriteRenderer>();
                }

                name.text = simpleAppInfo.Name;
                icon.sprite = simpleAppInfo.Icon;
            }
        }

        private AppInfo appInfo;

        private Text name;

        private SpriteRenderer icon;

        SpriteRenderer light;

        public Sprite Icon
        {
            get
            {
                return icon.sprite;
            }

            set
            {
                icon.sprite = value;
            }
        }

        void Awake()
        {
            // The Light child is found in Awake, so ChangeAlphaSprite depends on Awake having run.
            light = transform.Find("App/Icon/Light").GetComponent<SpriteRenderer>();
        }

        void OnEnable()
        {
            // OnDisable removes a new delegate for the same method, which delegate equality treats
            // as the one added here.
            releaseGesture.Released += new EventHandler<EventArgs>(releaseGesture_Released);
        }

        private void OnDisable()
        {
            releaseGesture.Released -= new EventHandler<EventArgs>(releaseGesture_Released);
        }

        public void ChangeAlphaSprite(Color newColor)
        {
            icon.color = newColor;
            // The light gets the same colour at half alpha, so alpha 0.8 on the icon gives 0.4 on
            // the light.
            newColor.a = newColor.a / 2;
            light.color = newColor;
        }

        void releaseGesture_Released(object sender, EventArgs e)
        {
            Debug.Log(SimpleAppInfo.URL);
            Application.OpenURL(SimpleAppInfo.URL);
        }

    }

    [Serializable]
    public class SimpleAppInfo
    {
        AppInfo appInfo;

        public Sprite Icon;
        public string Name;
        public string URL;

        public SimpleAppInfo(AppInfo appInfo)
        {
            // Icon stays null; only name and URL come from the AppInfo.
            AppInfo = appInfo;
        }

        public SimpleAppInfo(string name, string URL, Sprite icon)
        {
            Icon = icon;
            Name = name;
            this.URL = URL;
        }

        public SimpleAppInfo()
        {

        }

        public AppInfo AppInfo {
            get {
                return appInfo;
            }

            // The private setter fixes AppInfo at construction, and a null argument throws when
            // AppName is read.
            private set {
                appInfo = value;
                Name = appInfo.AppName;
                URL = appInfo.Store.StoreUrl;
            }
        }

        
    }
}
