/*
 * Deferred setup for a PokemonControl: Init sets the pokemon type and moves the transform to
 * SiblingIndex among its siblings. When IsFirstTime is set, it hides the object.
 */
using System;
using Assets.Game.Core.Pooling.DataContracts;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

namespace Assets.Game.Contracts.Infos
{
    public class PokemonDelayInfo : DelayInfoBase<PokemonControl>
    {
        public PokemonType Type;
        public int SiblingIndex;
        public bool IsFirstTime;

        public PokemonDelayInfo()
        {

        }

        public override void Init(PokemonControl item)
        {
            item.SetPokemon(Type);
            item.Tr.SetSiblingIndex(SiblingIndex);
            if (IsFirstTime)
                item.gameObject.SetActive(false);
        }
    }
}
