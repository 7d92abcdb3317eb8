// Stand-in for the Unity engine: keys, held-key input and a behaviour's position.
using System.Collections.Generic;
using System.Numerics;

namespace UnityEngine
{
    public enum KeyCode { None, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt }

    public static class Input
    {
        /// <summary>
        /// The keys that the host reports held.
        /// </summary>
        public static readonly HashSet<KeyCode> Held = new();

        public static bool GetKey(KeyCode key) => Held.Contains(key);
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class MonoBehaviour
    {
        public Transform transform = new();
    }
}
