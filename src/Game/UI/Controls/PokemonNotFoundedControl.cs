/*
 * Shows a placeholder item in a pooled list: SetPokemon puts the given sprite on the image and
 * activates the object if it is inactive.
 */
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Enums;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class PokemonNotFoundedControl : PoolingItemBase
    {
        public Image Img;

        public void SetPokemon(SpriteType pokemonSprite)
        {
            Img.sprite = SpriteAccess.GetSprite(pokemonSprite);
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
