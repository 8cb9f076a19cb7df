// Stand-in for TouchScript's release gesture (TouchScript.Gestures): the host fires it when the user releases the object.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class ReleaseGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Released;
        public void Release() { Released?.Invoke(this, EventArgs.Empty); }
    }
}
