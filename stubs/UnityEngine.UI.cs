// Stand-in for the Unity engine's UI (namespace UnityEngine.UI): only what src/ calls, and the
// click handler the example wires. Not the real engine.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }
}
