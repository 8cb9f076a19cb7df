/*
 * Draws a background strip and a separating line behind an AdMob banner. The object survives scene
 * loads, is parented to the main camera, and keeps both children hidden until Show or SetHeight is
 * called. SetHeight sizes and places the strip and the line from the camera's orthographic size,
 * with value read as a fraction of the view height, which is twice that size.
 */
using UnityEngine;

namespace Torvotor.Utils
{
    using GoogleMobileAds.Api;

    public class AdMobBannerBackground : MonoBehaviour
    {

        public const string PREFAB_PATH = "Prefabs/BannerBackground";
        public const float MARGIN = 5f;

        float cameraSize;
        GameObject SpriteBgGO, LineGO;
        Transform BGTransform, LineTransfrom, Transform;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // Read once here, so SetHeight does not follow later changes to the camera's size.
            cameraSize = Camera.main.orthographicSize;
            transform.SetParent(Camera.main.transform);
            SpriteBgGO = transform.Find("Background").gameObject;
            LineGO = transform.Find("Line").gameObject;
            BGTransform = SpriteBgGO.transform;
            LineTransfrom = LineGO.transform;
            Transform = transform;

            SpriteBgGO.SetActive(false);
            LineGO.SetActive(false);
        }

        public void Show()
        {
            SpriteBgGO.SetActive(true);
            LineGO.SetActive(true);
        }

        public void Hide()
        {
            Debug.Log("Hide");
            SpriteBgGO.SetActive(false);
            LineGO.SetActive(false);
        }

        public void SetHeight(float value, AdPosition bannerPos)
        {
            Vector3 scale = Vector3.one, position = Vector3.zero, lineScale = Vector3.one, linePosition = Vector3.zero;
            position.y = cameraSize;
            // Places the root at world y equal to the orthographic size; the children are then
            // positioned relative to it.
            Transform.position = position;
            position = Vector3.zero;
            scale.x = cameraSize / 5.12f;
            lineScale.x = cameraSize / 5.12f;

            // With size 5 and value 0.1, Top gives scale.y of about 0.098 and the line at y -1,
            // while Bottom puts the background at -10 and the line at -9. Other positions keep
            // scale.y 1 and zero offsets.
            switch (bannerPos)
            {
                case AdPosition.Top:
                    scale.y = value * cameraSize / 5.12f;
                    linePosition.y = -cameraSize * 2 * value;
                    break;
                case AdPosition.Bottom:
                    // A negative y scale mirrors the background vertically for a bottom banner.
                    scale.y = -value * cameraSize / 5.12f;
                    position.y = -cameraSize * 2;
                    linePosition.y = cameraSize * 2 * value - cameraSize * 2;
                    break;
            }
            BGTransform.localScale = scale;
            BGTransform.localPosition = position;
            LineTransfrom.localScale = lineScale;
            LineTransfrom.localPosition = linePosition;

            // Setting the height also shows both parts, so no separate Show call is needed.
            SpriteBgGO.SetActive(true);
            LineGO.SetActive(true);
        }
    }
}
