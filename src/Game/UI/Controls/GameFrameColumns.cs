/*
 * Runs one pooled trail object per direct child of this object, and each trail is given the
 * transforms of that child's own children. Start hides the SpriteRenderers found in the children
 * and calls RefreshTrails. RefreshTrails deactivates every pooled trail and then hands them out
 * again through GetNextTrail, in list order, before creating any new one.
 */
using Assets.GameIntegration.Access;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Game.UI.Controls
{
    public class GameFrameColumns : MonoBehaviour
    {
        private Transform _parentTr;
        public Sprite Trail1;
        public Sprite Trail2;
        private List<GameObject> _trails = new List<GameObject>();

        // Use this for initialization
        void Start()
        {
            foreach (var img in this.gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                img.enabled = false;
            }
            _parentTr = this.gameObject.transform.parent;

            this.RefreshTrails();
        }

        public void RefreshTrails()
        {
            for (int i = 0; i < this._trails.Count; i++)
            {
                this._trails[i].SetActive(false);
            }

            foreach (Transform child in this.gameObject.transform)
            {
                // This is fixed at one trail per child. The Random.Range calls below use the
                // integer overload, whose upper bound is exclusive, so they return 700 to 1499 and
                // 30 to 299.
                int countTrails = 1;
                List<Transform> children = new List<Transform>();
                foreach (Transform c in child.transform)
                {
                    children.Add(c);
                }

                for (int j = 0; j < countTrails; j++)
                {
                    var trail = this.GetNextTrail();
                    trail.SetActive(true);
                    GameFrameTrailBehaviour trailBehaviour = trail.GetComponent<GameFrameTrailBehaviour>();
                    trailBehaviour.InitTrail(Trail1, Trail2, children, UnityEngine.Random.Range(700, 1500), UnityEngine.Random.Range(30, 300));
                }
            }
        }

        private GameObject GetNextTrail()
        {
            // Any inactive trail is reused first. New trails get a GameFrameTrailBehaviour and a
            // SpriteRenderer, are parented to this object's parent, and are kept in _trails for
            // later refreshes.
            for (int i = 0; i < this._trails.Count; i++)
            {
                if (!this._trails[i].activeSelf)
                    return this._trails[i];
            }

            var trail = new GameObject();
            trail.AddComponent<GameFrameTrailBehaviour>();
            trail.AddComponent<SpriteRenderer>();
            trail.transform.parent = _parentTr;
            this._trails.Add(trail);

            return trail;
        }
    }
}
