/*
 * Shows the collection screen by splitting every entry from DataBase.GetPokemons into found and
 * unfound ones. Found entries go to the Pokemons controls by type; unfound ones go to
 * NotFoundedPokemons with only their sprite. An entry counts as found when
 * PokemonTool.UpgradeLevel gives anything other than -1. Slots beyond each filled count are
 * hidden, and the found-of-total text is set. Until the first UpdateCanvas run completes, each
 * refresh starts that coroutine to force canvas updates.
 */
using Assets.Game.Contracts.Infos;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class PokeballsFrame : Base.FrameBase
    {
        /// <summary>
        /// Set at the end of UpdateCanvas. Until then, every refresh starts the coroutine again.
        /// </summary>
        bool _isNotFirstTime;

        public PokemonControl[] Pokemons;
        public PokemonNotFoundedControl[] NotFoundedPokemons;

        [Core.Mapping("QuestContainer/ScrollView/Content")]
        public RectTransform Content;

        [Core.Mapping("QuestContainer/ScrollView/Content")]
        public ContentSizeFitter SizeFitter;

        [Core.Mapping]
        public TextMeshProUGUI FoundedPokemonsText;

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
            }
        }

        protected override void OnFrameRefresh()
        {
            PokemonTool.CheckPokemonsPage();
            // The size fitter stays off while slots are filled and hidden, and is switched back on
            // after all slot changes are made.
            SizeFitter.enabled = false;
            IList<PokemonContract> pokemons = DataBase.GetPokemons().GetValues();

            var pokemonIndex = 0;
            var notFoundedIndex = 0;

            for (int i = 0; i < pokemons.Count; i++)
            {
                var pokemon = pokemons[i];

                if (PokemonTool.UpgradeLevel.GetValue(pokemon.Type) != -1)
                {
                    // Slots are filled in database order. Pokemons needs at least as many slots as
                    // there are found entries, and NotFoundedPokemons as many as there are unfound
                    // ones.
                    Pokemons[pokemonIndex].SetPokemon(pokemon.Type);
                    pokemonIndex++;
                }
                else
                {
                    NotFoundedPokemons[notFoundedIndex].SetPokemon(pokemon.Sprite);
                    notFoundedIndex++;
                }
            }

            // Leftover slots are hidden, and activeSelf is checked first so inactive ones are not
            // touched.
            for (int i = pokemonIndex; i < Pokemons.Length; i++)
            {
                GameObject pokemGameObject = Pokemons[i].gameObject;

                if (pokemGameObject.activeSelf)
                    pokemGameObject.SetActive(false);
            }


            for (int i = notFoundedIndex; i < NotFoundedPokemons.Length; i++)
            {
                GameObject pokemGameObject = NotFoundedPokemons[i].gameObject;

                if (pokemGameObject.activeSelf)
                    pokemGameObject.SetActive(false);
            }

            SizeFitter.enabled = true;

            if (!_isNotFirstTime)
                StartCoroutine(UpdateCanvas());

            // The text receives the found count and the total number of entries.
            FoundedPokemonsText.text = TranslateHelper.GetTextValue(LanguageItemType.Pokemon_Founded, pokemonIndex, pokemons.Count);
        }

        IEnumerator UpdateCanvas()
        {
            // Waits a short moment before and after forcing the canvases to update twice.
            yield return new WaitForSeconds(0.01f);
            Canvas.ForceUpdateCanvases();
            Canvas.ForceUpdateCanvases();
            yield return new WaitForSeconds(0.01f);
            if (!_isNotFirstTime)
                _isNotFirstTime = true;

            yield return null;
        }
    }
}
