// Stand-in for the Unity engine (UnityEngine.U2D): SpriteAtlas, whose sprites are named placeholders.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>Like Unity, a new Sprite object on each call; here a blank placeholder named name.</summary>
        public Sprite GetSprite(string name) => name == null ? null : new Sprite { name = name };
    }
}
