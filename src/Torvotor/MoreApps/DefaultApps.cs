using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.MoreApps
{
    /// <summary>
    /// The apps listed when the catalogue has not filled the list in time; filled in the scene.
    /// </summary>
    public class DefaultApps : MonoBehaviour
    {
        public List<SimpleAppInfo> Apps;
    }
}
