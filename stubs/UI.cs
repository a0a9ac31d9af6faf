// Stand-in for Unity's UI, sprite atlas and cross-platform input; not Unity itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private event Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite[] sprites = new Sprite[0];

        /// <summary>Fills the array with the atlas's sprites, as many as fit.</summary>
        public int GetSprites(Sprite[] result)
        {
            int n = Math.Min(result.Length, sprites.Length);
            // Array.Copy copies references, so the result holds the atlas's own sprites in this
            // stub, unlike Unity, whose GetSprites fills the array with clones of them.
            Array.Copy(sprites, result, n);
            return n;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly HashSet<string> pressed = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();

        /// <summary>A press set between frames is seen during the next frame only.</summary>
        public static void SetButtonDown(string name) => pressed.Add(name);
        public static bool GetButtonDown(string name) => down.Contains(name);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }
}
