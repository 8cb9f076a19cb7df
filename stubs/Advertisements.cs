// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; it writes a line where an ad would show.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return true; }
        public static void Show() { Show("video"); }
        public static void Show(string placementId) { Debug.Log("Unity Ads: " + placementId + " ad shown"); }
    }
}
