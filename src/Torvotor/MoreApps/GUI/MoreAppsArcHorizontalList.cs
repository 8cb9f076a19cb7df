using UnityEngine;

namespace Torvotor.MoreApps.GUI
{
    /// <summary>
    /// Lays its items out along a horizontal arc, the middle one highest and fully opaque, the
    /// outer ones lower and fainter.
    /// </summary>
    public class MoreAppsArcHorizontalList : MonoBehaviour
    {
        public float spacing = 3f;
        public float arcDrop = 0.5f;

        public int ListChildCounts
        {
            get { return transform.childCount; }
        }

        public void AddElementToList(Transform element)
        {
            element.SetParent(transform, false);
        }

        public void RebuildList()
        {
            float middle = (ListChildCounts - 1) / 2f;
            for (int i = 0; i < ListChildCounts; i++)
            {
                float offset = i - middle;
                Transform item = transform.GetChild(i);
                item.localPosition = new Vector3(offset * spacing, -arcDrop * offset * offset, 0);
                item.GetComponent<MoreAppsItem>().ChangeAlphaSprite(new Color(1, 1, 1, 1 - Mathf.Abs(offset) / (middle + 1)));
            }
        }
    }
}
