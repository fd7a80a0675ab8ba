/*
 * Keeps a pool of ready explosion effect instances for each SpecState kind, so that playing an
 * explosion rarely needs a new Instantiate. Update fills the pools gradually, adding at most one
 * instance per kind on each tick that _wait allows. Explosion takes the last instance from the
 * matching pool, moves it into _playing and plays it. CheckPlays later returns each finished
 * instance to the pool chosen by its Type, so an instance moves between its pool and _playing
 * until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;

namespace Assets.Game.Enviroments
{
    public class ExplosionContainer : MonoBehaviour
    {
        private Transform _tr;

        /// <summary>
        /// Instances taken from a pool and not yet returned; CheckPlays is the only place they
        /// leave this list.
        /// </summary>
        private List<ExplosionControl> _playing = new List<ExplosionControl>();

        private List<ExplosionControl> _simples = new List<ExplosionControl>();
        /// <summary>
        /// Counts only the instances Update created for this pool and is never decremented, so
        /// prefill stops at its limit no matter how many instances are in use or how many Explosion
        /// created on demand.
        /// </summary>
        private int _simplesCount;

        private List<ExplosionControl> _bombs = new List<ExplosionControl>();
        private int _bombsCount;

        private List<ExplosionControl> _electros = new List<ExplosionControl>();
        private int _electrosCount;

        private List<ExplosionControl> _glasses = new List<ExplosionControl>();
        private int _glassesCount;


        private List<ExplosionControl> _hits = new List<ExplosionControl>();
        private int _hitsCount;

        public GameObject ExplosionPrefub;
        public GameObject BombPrefub;
        public GameObject ElectroPrefub;
        public GameObject GlassesPrefub;
        public GameObject HitPrefub;

        CheckWait _wait = new CheckWait(350);

        void Update()
        {
            if (!_wait.Check())
                return;

            // The limit is 25 for every kind except bombs, which stop at 15.
            if (_simplesCount < 25)
            {
                _simples.Add(CreateExplosion(SpecState.Simple));
                _simplesCount++;
            }

            if (_bombsCount < 15)
            {
                _bombs.Add(CreateExplosion(SpecState.Bomb));
                _bombsCount++;
            }

            if (_electrosCount < 25)
            {
                _electros.Add(CreateExplosion(SpecState.Electro));
                _electrosCount++;
            }

            if (_glassesCount < 25)
            {
                _glasses.Add(CreateExplosion(SpecState.Multy));
                _glassesCount++;
            }

            if (_hitsCount < 25)
            {
                _hits.Add(CreateExplosion(SpecState.None));
                _hitsCount++;
            }

            // Finished effects return to their pools here as well as on demand in Explosion.
            if (_playing.Count > 0)
                CheckPlays();
        }

        /// <summary>
        /// Plays one pooled effect of the given kind at position with color, creating a new
        /// instance only when the pool is still empty after reclaiming.
        /// </summary>
        public void Explosion(SpecState type, Vector3 position, Color color)
        {
            var list = GetList(type);
            if (list == null)
            {
                // A SpecState that has no pool is reported and no effect plays.
                FirebaseTool.HandleException("From list is null", "Assets.Game.Enviroments.ExplosionContainer.Explosion (SpecState type, Vector3 position, Color color)"
                       + " " + "BallContainer.AppendExplosion (Vector3 pos, SpecState spec)"
                       + " " + "Assets.Game.Contracts.JointCollection.RenderAsDead (SpecState sourceState, Boolean isNotVisible)"
                       + " " + "Assets.Game.Enviroments.BottomWall.OnTriggerEnter2D (UnityEngine.Collider2D collider)", LogType.Exception);
                return;
            }

            // Unity's == null is also true for destroyed objects. Only the trailing entries are
            // dropped, which is enough because the element taken next is always the last one.
            while (list.Count > 0 && list[list.Count - 1] == null)
                list.RemoveAt(list.Count - 1);

            if (list.Count == 0)
            {
                // When the pool is empty, finished effects are reclaimed first. A new instance is
                // created only if none of this kind came back; for example, with two finished
                // bombs in _playing, the call reuses one of them.
                CheckPlays();
                if (list.Count == 0)
                    list.Add(CreateExplosion(type));
            }

            // Taking from the end keeps RemoveAt cheap and matches the trailing-null check above.
            var element = list[list.Count - 1];
            _playing.Add(element);
            list.RemoveAt(list.Count - 1);

            element.Play(position, color);
        }

        private void CheckPlays()
        {
            for (int i = 0; i < _playing.Count; i++)
            {
                var item = _playing[i];
                // Null entries and effects that are still playing stay in _playing.
                if (item == null || item.IsParticlePlaying())
                    continue;

                switch (item.Type)
                {
                    case SpecState.Simple: _simples.Add(item); break;
                    case SpecState.Bomb: _bombs.Add(item); break;
                    case SpecState.Electro: _electros.Add(item); break;
                    case SpecState.Multy: _glasses.Add(item); break;
                    case SpecState.None: _hits.Add(item); break;
                }
                // Stepping i back after RemoveAt keeps the element that shifted into slot i from
                // being skipped. An item whose Type has no case is removed here without going to
                // any pool.
                _playing.RemoveAt(i);
                i--;
            }
        }

        /// <summary>
        /// Multy maps to the _glasses pool and None to _hits. Any other value is logged and returns
        /// null, which Explosion handles.
        /// </summary>
        private List<ExplosionControl> GetList(SpecState type)
        {
            switch (type)
            {
                case SpecState.Electro: return _electros;
                case SpecState.Bomb: return _bombs;
                case SpecState.Simple: return _simples;
                case SpecState.Multy: return _glasses;
                case SpecState.None: return _hits;
                default:
                    Debug.Log(type); return null;
            }
        }

        private ExplosionControl CreateExplosion(SpecState type)
        {
            if (_tr == null)
                _tr = gameObject.transform;

            // Each new instance is parented under this object, so the pools live in its hierarchy.
            var instance = Instantiate(GetPrefab(type));
            instance.transform.SetParent(_tr);

            return instance.GetComponent<ExplosionControl>();
        }

        private GameObject GetPrefab(SpecState type)
        {
            switch (type)
            {
                case SpecState.Electro: return ElectroPrefub;
                case SpecState.Bomb: return BombPrefub;
                case SpecState.Simple: return ExplosionPrefub;
                case SpecState.Multy: return GlassesPrefub;
                case SpecState.None: return HitPrefub;
                default:
                    Debug.Log(type); return null;
            }
        }
    }
}
