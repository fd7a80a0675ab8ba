/*
 * A pooled star effect that flies from a start point to a target along a wave path, then notifies
 * an IOnGotStar listener and returns itself through DestroyItem. Play sets the start time, a small
 * horizontal offset, the wave direction and the flight duration from the level and star index.
 * Update measures the elapsed seconds minus a fixed 0.4 s delay, clamped at zero, and places the
 * star with GlobalTool.WaveLerp until the duration is reached.
 */
using System;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Pokemons.Events;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
	public class GotStarAnimation : PoolingItemBase
	{
		private const float BeginTimeSeconds = 0.8f;

		[Core.Mapping] [SerializeField] private ParticleSystem _starParticle;
		[Core.Mapping(".")] [SerializeField] private Transform _tr;

		private DateTime _timeBegin;
		private Vector3 _fromPos;
		private Vector3 _toPos;

		private IOnGotStar _onGotStar;
		private float _delay;

		private float _maxTimeSeconds = 0.5f;
		private float _startSin = 1;

		#region [Unity-methods]

		private void Update()
		{
		    float currentTime = (float)((DateTime.Now - _timeBegin).TotalMilliseconds / 1000) - _delay;
		    currentTime = Mathf.Max(0, currentTime);

            _tr.position = GlobalTool.WaveLerp(_fromPos, _toPos, currentTime, _maxTimeSeconds, 0.1f, -0.05f * _startSin, -1.0f * _startSin, 1f);

            // The listener and DestroyItem run on the first frame whose elapsed time reaches the
            // duration.
            if (currentTime >= _maxTimeSeconds)
            {
                if (_onGotStar != null)
                {
                    _onGotStar.OnGotStar();
                }

                DestroyItem();
            }
        }

        #endregion

        public void Play(IOnGotStar onGotStar, Vector3 fromPos, Vector3 toPos, int levelIndex, int starIndex, int startSin)
		{
			_delay = 0.4f;
			// Moving the start time back 50 ms per index makes higher indices fly sooner. Star 2
			// effectively waits 0.3 s instead of 0.4.
			_timeBegin = DateTime.Now.AddMilliseconds(50 * -starIndex);

			_onGotStar = onGotStar;
            // Spreads the stars by 0.01 per index around fromPos, with index 1 exactly on it.
            _fromPos = fromPos + new Vector3(starIndex - 1, 0) * 0.01f;
            _tr.position = _fromPos;
			_toPos = toPos;

			// Only levelIndex % 16 matters. For 21 → 5, level is 1 and interval is 1, giving 0.9 s
			// with the wave sign kept. For 7, level is 1 and interval is 3, so the sign is
			// flipped. The duration ranges from 0.8 to 1.1 s.
			int level = levelIndex % 16 / 4;
			int interval = levelIndex % 16 % 4; 

            if (interval < 2)
            {
                _startSin = startSin;
            }
            else
            {
                _startSin = -1 * startSin;
            }

            _maxTimeSeconds = BeginTimeSeconds + level * 0.1f;
		}
	}
}
