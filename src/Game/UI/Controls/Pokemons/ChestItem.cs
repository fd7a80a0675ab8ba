/*
 * Animates and reveals one card of a chest opening. DisableAll must run first: it caches the
 * transform that Stop and Rotate use, blanks the face and starts free spinning. During free spin,
 * each Rotate call multiplies in the given step. Stop fixes the angle and zeroes the count, after
 * which Rotate settles the card and then returns false. SetCurrency and SetPokemon fill the face
 * and grant the reward at the same time.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class ChestItem : MonoBehaviour
    {
        [HideInInspector]
        public bool IsRotate;
        public Image BorderImg;
        public TextMeshProUGUI TitleText;
        public Image PokemonImg;
        public Image CurrencyImg;
        public TextMeshProUGUI CountText;
        public PuzzlesProgressBar Puzzles;

        public TextMeshProUGUI PriceValueText;

        private Transform _tr;
        private int _rotateCount;

        /// <summary>
        /// Ends free spin at -120° around Y; with _rotateCount at 0, Rotate then turns the card to
        /// identity.
        /// </summary>
        public void Stop()
        {
            IsRotate = false;
            _tr.localRotation = Quaternion.Euler(0, -120, 0);
            _rotateCount = 0;
        }

        public void SetCurrency(Affilation affilation, Price item)
        {
            TitleText.enabled = true;
            CurrencyImg.enabled = true;
            PriceValueText.enabled = true;
            TitleText.text = TranslateHelper.GetTextValue(CurrencyTool.GetCurrencyName(item.Type));
            CurrencyImg.sprite = SpriteAccess.GetSprite(CurrencyTool.GetCurrencySpriteType(item.Type));
            PriceValueText.text = item.Value.ToString();
            // Showing the reward also grants it, so each call adds the currency once.
            CurrencyTool.AppendCurrency(affilation, item.Type, item.Value, 0.5f, true);
            if (item.Type == CurrencyType.Coins)
            {
                AudioAccess.PlaySound(SoundType.GotMoney);
            }
            else
            {
                AudioAccess.PlaySound(SoundType.GotCristalls);
            }
        }

        public void SetPokemon(Affilation affilation, Contracts.Infos.PokemonStockItemInfo item)
        {
            var contract = DataBase.GetPokemons().GetById(item.Type);
            TitleText.enabled = true;
            PokemonImg.enabled = true;
            CountText.enabled = true;
            Puzzles.gameObject.SetActive(true);
            TitleText.text = TranslateHelper.GetTextValue(contract.Name);
            PokemonImg.sprite = SpriteAccess.GetSprite(contract.Sprite);
            CountText.text = item.Count.ToString();
            Puzzles.SetPokemon(item.Type);
            // Puzzles are granted before the bar moves, so it animates toward the new total.
            PokemonTool.AppendPuzzles(affilation, item.Type, (int)item.Count);
            Puzzles.MoveToValue(PokemonTool.Puzzles.GetValue(item.Type));
        }

        /// <summary>
        /// Returns true while the card is still moving. After free spin, each reached target lowers
        /// _rotateCount: odd counts aim at 180°, even counts at identity, turning at 300 × (count +
        /// 1) degrees per second. From count 0 it turns to identity at 300°/s, then returns false.
        /// </summary>
        public bool Rotate(Quaternion appendAngle)
        {
            if (IsRotate)
            {
                _tr.localRotation *= appendAngle;
                return true;
            }

            var angle = _rotateCount % 2 == 0 ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
            _tr.localRotation = Quaternion.RotateTowards(_tr.localRotation, angle, Time.deltaTime * 300 * (_rotateCount + 1));
            if (_tr.localRotation == angle)
            {
                _rotateCount--;
            }

            return _rotateCount > -1;
        }

        public void DisableAll(int index)
        {
            if (_tr == null)
            {
                _tr = gameObject.transform;
            }
            // Cards start index × 30° around Y, so index 2 starts at 60°; the face is cleared and
            // the border reset to white.
            _rotateCount = 1;
            IsRotate = true;
            _tr.localRotation = Quaternion.Euler(0, index * 30, 0);
            BorderImg.color = Color.white;
            TitleText.enabled = false;
            PokemonImg.enabled = false;
            CurrencyImg.enabled = false;
            CountText.enabled = false;
            Puzzles.gameObject.SetActive(false);
            PriceValueText.enabled = false;
        }
    }
}
