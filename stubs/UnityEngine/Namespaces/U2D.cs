// Stand-in for the Unity engine: sprite atlases (no atlas assets exist here, so late binding never asks for one).
using System;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public string tag { get { return name; } }
    }

    public class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
    }
}
