/*
 * Draws one level cell and forwards its clicks to LevelsFrame with the stored index. SetValue
 * derives the whole look from the zero-based level index, the star count and the two flags. That
 * covers the background and lock icon, text color and size, star sprites, frame rotation, the
 * time-level icon, and a marker for levels that have a pokemon stage.
 */
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.Game.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class LevelControl : MonoBehaviour
    {
        private int _levelIndex;
        [Mapping]
        [SerializeField]
        private Image _frameBack;

        [Mapping]
        [SerializeField]
        private Image _timeImg;

        [Mapping]
        [SerializeField]
        private TMPro.TextMeshProUGUI _levelText;

        [Mapping]
        [SerializeField]
        private Image _selected;

        [Mapping]
        [SerializeField]
        private Transform _notSelected;

        [Mapping("Stars")]
        [SerializeField]
        private Image[] _stars;

        [Mapping(".")]
        [SerializeField]
        private Transform _tr;

        [Mapping]
        [SerializeField]
        private Image _pokemonImg;

        [Mapping]
        [SerializeField]
        private Image _lockImg;
		private static readonly Color ActiveTextColor = GlobalTool.ConvertToColor(0, 216, 255);
        public Vector3 GetWorldPosition()
        {
            return _tr.position;
        }

        public void OnItemClick()
        {
            LevelsFrame.Instanse.OnItemClick(_levelIndex);
        }

        public void SetValue(int levelIndex, int starsCount, bool isSelected, bool isFirstNotPlayed)
        {
            // Unplayed levels get the inactive background. The lock is hidden only on the first
            // unplayed level.
            if (starsCount == 0)
            {
                this._frameBack.sprite = SpriteAccess.GetSprite(SpriteType.NotActive_0);
                this._lockImg.enabled = !isFirstNotPlayed;
                this._lockImg.sprite = SpriteAccess.GetSprite(SpriteType.Locked);
            }
            else
            {
                this._frameBack.sprite = SpriteAccess.GetSprite(SpriteType.Active_0);
                this._lockImg.enabled = false;
            }

            if (isSelected)
            {
                this._levelText.color = Color.white;
            }
            else
            {
                this._levelText.color = ActiveTextColor;
            }


            // Selection overrides the lock: the same image shows the small play icon instead.
            if (isSelected)
            {
                this._lockImg.enabled = true;
                this._lockImg.sprite = SpriteAccess.GetSprite(SpriteType.PlaySmall);
            }
            this._selected.gameObject.SetActive(isSelected);
            this._notSelected.gameObject.SetActive(isSelected == false);
            // Star i uses the active sprite when starsCount > i, so 2 stars light the first two.
            // Stars are shown only on played levels that aren't selected.
            for (int i = 0; i < this._stars.Length; i++)
            {
                this._stars[i].sprite = SpriteAccess.GetSprite(starsCount > i ? SpriteType.ActiveStar : SpriteType.NotActiveStar);
                this._stars[i].enabled = starsCount != 0 && isSelected == false;
            }
            // Unselected frames cycle through four rotations of levelIndex % 4 times 45 degrees.
            // For example, index 6 gives 90.
            this._notSelected.transform.localRotation = Quaternion.Euler(0, 0, levelIndex % 4 * 45);
            this._levelIndex = levelIndex;
            // The thresholds use the zero-based index while the text shows index + 1, so they
            // follow the shown digit count. Index 98 shows 99 at size 20, index 99 shows 100 at
            // size 18, and index 999 shows 1000 at size 14.
            if (levelIndex < 99)
            {
                this._levelText.characterSpacing = 10;
                this._levelText.fontSize = 20;
            }
            else if (levelIndex < 999)
            {
                this._levelText.characterSpacing = 0;
                this._levelText.fontSize = 18;
            }
            else
            {
                this._levelText.characterSpacing = 0;
                this._levelText.fontSize = 14;
            }

            this._levelText.text = (levelIndex + 1).ToString();

            this._timeImg.enabled = GamePrefs.IsTimeLevel(levelIndex);

            // Stages are looked up by the one-based level number. The marker shows a question mark
            // while that stage's pokemon has upgrade level -1, and the pokemon area icon
            // otherwise.
            var pokemonStage = DataBase.GetPokemonStages().GetByIdOrEmpty(levelIndex + 1);
            this._pokemonImg.enabled = pokemonStage != null;
            if (pokemonStage != null)
            {
                this._pokemonImg.sprite = SpriteAccess.GetSprite(PokemonTool.UpgradeLevel.GetValue(pokemonStage.Type) == -1 ? SpriteType.Questionable : SpriteType.PokemonArea);
            }
        }
    }
}
