/*
 * Animates a found-pokemon banner through a state machine run by Update. SetPokemon fills in the
 * sprite and translated name, puts the object at PointFromTransform and restarts _wait. Once
 * _wait.Check passes, the banner slides to PointToTransform and plays a sound. It then waits
 * again, slides to PointUpTransform and deactivates itself. Clicking the banner opens that
 * pokemon's form and closes this frame, except while the current frame is a GameFrame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using Assets.Game.Enums;
using Assets.Game.UI.Frames;

namespace Assets.Game.UI.Controls
{
    public class FoundedPokemonControl : FrameBase
    {
        /// <summary>
        /// The states are: -1 idle or hidden, 0 waiting at the start point, 1 moving to
        /// PointToTransform, 2 waiting there, 3 moving to PointUpTransform. OnFrameClose puts it
        /// back to -1.
        /// </summary>
        private int _state = -1;
        private CheckWait _wait = new CheckWait(1500);
        private Transform _tr;
        private Button _btn;
        private PokemonType _type;

        public Transform PointFromTransform;
        public Transform PointToTransform;
        public Transform PointUpTransform;

        public Image PokemonImg;
        public TextMeshProUGUI PokemonNameText;

        public float Speed = 5f;

        protected override void OnFrameClose()
        {
            this._state = -1;
        }

        public void SetPokemon(PokemonType type)
        {
            // A banner already in flight ignores new calls, so a second find during the animation
            // is dropped rather than restarting it.
            if (_state != -1)
                return;

            this._type = type;
            var data = DataBase.GetPokemons().GetById(type);
            this.PokemonImg.sprite = SpriteAccess.GetSprite(data.Sprite);
            this.PokemonNameText.text = TranslateHelper.GetTextValue(data.Name);

            this._state = 0;

            _tr = this.gameObject.transform;
            _tr.position = this.PointFromTransform.position;
            // Restarting the wait here is what makes state 0 hold the banner at the start point
            // before it starts moving.
            _wait.Process();

            // The click listener is attached only on the first call, because _btn stays cached
            // afterwards.
            if (this._btn == null)
            {
                this._btn = this.gameObject.GetComponent<Button>();
                this._btn.onClick.RemoveAllListeners();
                this._btn.onClick.AddListener(OnOpenButtonClick);
            }
            this.gameObject.SetActive(true);

            this.Translate();

            this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        void Update()
        {
            // With an orthographic main camera the step is scaled by 800, so the default Speed of
            // 5 becomes 4000 units per second.
            var speed = Speed;
            if (Camera.main != null && Camera.main.orthographic)
            {
                speed *= 800;
            }

            if (_state == 0)
            {
                if (_wait.Check())
                    this._state = 1;
            }
            else if (_state == 1)
            {
                _tr.position = Vector3.MoveTowards(_tr.position, this.PointToTransform.position, Time.deltaTime * speed);
                // MoveTowards never overshoots, so the distance does reach the threshold. The
                // position is then snapped exactly onto the target before the state changes.
                if (Vector3.Distance(_tr.position, this.PointToTransform.position) < 0.0001f)
                {
                    AudioAccess.PlaySound(SoundType.ShowAchievement);
                    _tr.position = this.PointToTransform.position;
                    this._state = 2;
                    _wait.Process();
                }
            }
            else if (_state == 3)
            {
                _tr.position = Vector3.MoveTowards(_tr.position, this.PointUpTransform.position, Time.deltaTime * speed);
                if (Vector3.Distance(_tr.position, this.PointUpTransform.position) < 0.0001f)
                {
                    _tr.position = this.PointUpTransform.position;
                    this._state = -1;
                    this.gameObject.SetActive(false);
                }
            }
            else if (_state == 2)
            {
                if (_wait.Check())
                    this._state = 3;
            }
        }

        private void OnOpenButtonClick()
        {
            if (FrameCanvasSystem.Instanse.CurrentFrame is GameFrame)
                return;
			FrameCanvasSystem.Instanse.ShowCurrentPokemonForm(this._type);
            this.CloseFrame();
        }
    }
}
