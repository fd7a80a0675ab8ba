/*
 * Plays a sprite sequence once on an Image, advancing one frame each time the CheckWait passes,
 * and stops on the last frame. Play creates the wait lazily from AnimationTime, restarts it and
 * shows frame 0. Update increments the index on each pass. RefreshSprite clears the play flag once
 * the last frame is shown. Reset and SetLast jump to the first or last frame without playing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Animations
{
	public class ImageAnimation : MonoBehaviour 
	{
        #region [Private-fields]

        private CheckWait _wait;
        private bool _isPlay;
        private int _index;

        #endregion

        #region [Public-fields]

        public Image Img;

        public Sprite[] Sprites;

        public int AnimationTime = 350;

        #endregion

        #region [Unity-methods]

        void Update()
        {
            if (!_isPlay)
            {
                return;
            }

            if (_wait.Check())
            {
                _index++;
                RefreshSprite();
            }
        }
        #endregion

        #region [Private-methods]

        private void RefreshSprite()
        {
            // The flag is cleared as the last frame is assigned, so Update never advances past the
            // end of the array. With a single sprite, Play stops at once.
            if (_index == Sprites.Length - 1)
            {
                _isPlay = false;
            }

            Img.sprite = Sprites[_index];
        }
        #endregion

        #region [Editor-methods]

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        public void Reset()
        {
            _index = 0;
            _isPlay = false;

            RefreshSprite();
        }

        public bool IsFirst()
        {
            return _index == 0;
        }

        public void SetLast()
        {
            _index = Sprites.Length - 1;
            _isPlay = false;

            RefreshSprite();
        }

        public bool IsPlaying()
        {
            return _isPlay;
        }

        public void Play()
        {
            _isPlay = true;
            if (_wait == null)
            {
                // AnimationTime is read only here, so changing it after the first Play has no
                // effect.
                _wait = new CheckWait(AnimationTime);
            }
            
            _wait.Process();

            _index = 0;

            RefreshSprite();
        }

        #endregion

    }
}
