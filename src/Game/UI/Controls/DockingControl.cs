/*
 * Runs once on Start and adapts a UI element to a screen that differs from the 480x854 reference
 * layout. This happens only when GlobalTool.GetScale() is below 1 or IsForceChange is set. Right
 * and Left keep the element the same distance from the canvas edge as in the reference width.
 * Scretch scales the element evenly, and ScretchWidth scales only its width.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class DockingControl : MonoBehaviour
    {
        public const float PrevWidth = 480f;
        public const float PrevHeight = 854f;

        public DockingType Type;
        public bool IsForceChange;
        private bool _isDocked;

        void Start()
        {
            Dock();
        }

        private void Dock()
        {
            // The guard matters because scaling multiplies the current scale and would compound if
            // run twice.
            if (_isDocked)
                return;

            if (Type != DockingType.None)
            {
                var scale = GlobalTool.GetScale();
                if (scale < 1 || IsForceChange)
                {
                    Vector2 canvasSize = Vector2.zero;
                    // The canvas size is needed only for edge docking.
                    if (Type == DockingType.Right || Type == DockingType.Left)
                        canvasSize = gameObject.GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>().sizeDelta;

                    Transform tr = gameObject.transform;
                    switch (Type)
                    {
                        case DockingType.Right:
                            {
                                var rectTr = gameObject.GetComponent<RectTransform>();
                                // Example: x = 200 is 40 from the right edge at width 480. On a
                                // 600-wide canvas, anchorX = 300 - 40 = 260.
                                var size = PrevWidth / 2 - rectTr.anchoredPosition.x;
                                var anchorX = canvasSize.x / 2 - size;
                                rectTr.anchoredPosition = new Vector2(anchorX, rectTr.anchoredPosition.y);
                            }
                            break;
                        case DockingType.Left:
                            {
                                var rectTr = gameObject.GetComponent<RectTransform>();
                                // Example: x = -200 is 40 from the left edge. On a 600-wide
                                // canvas, anchorX = 40 - 300 = -260.
                                var size = PrevWidth / 2 + rectTr.anchoredPosition.x;
                                var anchorX = size - canvasSize.x / 2;
                                rectTr.anchoredPosition = new Vector2(anchorX, rectTr.anchoredPosition.y);
                            }
                            break;
                        case DockingType.Scretch:
                            tr.localScale = tr.localScale * scale;
                            break;
                        case DockingType.ScretchWidth:
                            tr.localScale = new Vector3(tr.localScale.x * GlobalTool.GetScale(), tr.localScale.y,
                                tr.localScale.z);
                            break;
                    }
                }
            }

            // The flag is set even when nothing was changed.
            _isDocked = true;
        }
    }
}
