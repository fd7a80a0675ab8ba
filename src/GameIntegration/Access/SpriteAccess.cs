using System.Collections.Generic;
using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.GameIntegration.Access
{
    /// <summary>
    /// Sprites by SpriteType, loaded once from Resources "Sprites/" + the member's name (the
    /// enum's values shift when members are added, so only the name identifies a sprite).
    /// </summary>
    public static class SpriteAccess
    {
        private static readonly Dictionary<SpriteType, Sprite> _sprites = new Dictionary<SpriteType, Sprite>();

        public static Sprite GetSprite(SpriteType type)
        {
            Sprite sprite;
            if (!_sprites.TryGetValue(type, out sprite))
            {
                sprite = Resources.Load<Sprite>("Sprites/" + type);
                _sprites.Add(type, sprite);
            }
            return sprite;
        }
    }
}
