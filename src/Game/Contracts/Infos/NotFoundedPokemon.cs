/*
 * Deferred setup for a PokemonNotFoundedControl: Init sets its image to the sprite SpriteAccess
 * returns for Type.
 */
using System;
using Assets.Game.Core.Pooling.DataContracts;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;

namespace Assets.Game.Contracts.Infos
{
    public class NotFoundedPokemon : DelayInfoBase<PokemonNotFoundedControl>
    {
        public SpriteType Type;

        public NotFoundedPokemon()
        {

        }

        public override void Init(PokemonNotFoundedControl item)
        {
            item.Img.sprite = SpriteAccess.GetSprite(Type);
        }
    }
}
