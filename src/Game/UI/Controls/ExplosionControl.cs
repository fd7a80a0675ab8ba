/*
 * Moves a particle effect to a position and plays it. Only when Type is None are the main
 * particles and the "Waves" child tinted with the given color.
 */
using Assets.Game.Enums;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class ExplosionControl : MonoBehaviour
    {
        private ParticleSystem _particle;
        private ParticleSystem _waveParticle;
        private Transform _tr;
        public SpecState Type;

        /// <summary>
        /// The lookup is lazy, so this check works even before Play has run.
        /// </summary>
        public bool IsParticlePlaying()
        {
            if (_particle == null)
                _particle = gameObject.GetComponent<ParticleSystem>();

            return _particle.isPlaying;
        }

        public void Play(Vector3 position, Color color)
        {
            if (_tr == null)
                _tr = gameObject.transform;

            if (_particle == null)
                _particle = gameObject.GetComponent<ParticleSystem>();

            // For other types the color argument is ignored and the effect keeps its own colors.
            if (Type == SpecState.None)
            {
                if (_waveParticle == null)
                    _waveParticle = _tr.Find("Waves").GetComponent<ParticleSystem>();

                _waveParticle.startColor = color;
                _particle.startColor = color;
            }

            _tr.position = position;
            _particle.Play();
        }
    }
}
