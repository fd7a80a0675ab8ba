/*
 * Shows a creature's upgrade level as a row of token images found among its children, inactive
 * ones included. Tokens below the level are white and the rest black. Leading tokens are hidden
 * according to the creature's MaxLevel.
 */
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class TokensControl : MonoBehaviour
    {
        private Image[] _tokens;

        private void Cache()
        {
            if (_tokens == null)
            {
                // Looked up once and cached; images added later are not picked up.
                _tokens = gameObject.GetComponentsInChildren<Image>(true);
            }
        }

        public void RefreshTokens(PokemonType type)
        {
            Cache();

            var level = PokemonTool.UpgradeLevel.GetValue(type);
            // For example MaxLevel 3 gives 1: token 0 is hidden and tokens 1 and up are shown.
            var maxLevelChild = 4 - DataBase.GetPokemons().GetById(type).MaxLevel;

            for (int i = 0; i < _tokens.Length; i++)
            {
                var token = _tokens[i];

                // Colouring counts from the first token whether or not it is hidden, so with level
                // 2 tokens 0 and 1 are white.
                if (level > i)
                {
                    token.color = Color.white;
                }
                else
                {
                    token.color = Color.black;
                }

                if (maxLevelChild > i)
                {
                    token.enabled = false;
                    continue;
                }

                if (token.enabled == false)
                {
                    token.enabled = true;
                }
            }
        }
    }
}
