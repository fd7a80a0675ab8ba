/*
 * On each refresh, highlights the button for the saved language among the LangButton children, and
 * closes the frame on Escape. The buttons are collected from direct children on the first refresh
 * and then cached, so children added later are not picked up.
 */
using System.Collections.Generic;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class LanguageFrame : FrameBase
    {
        private List<LangButton> _buttons;
        public Sprite NotActiveSprite;
        public Sprite ActiveSprite;

        public Color NotActiveColor;
        public Color ActiveColor;

        private void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so one press closes the
            // frame once.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }

        protected override void OnFrameRefresh()
        {

            if (_buttons == null)
            {
                List<LangButton> list = new List<LangButton>();
                // Iterating a Transform visits direct children only, so nested LangButtons are
                // skipped.
                foreach (Transform item in gameObject.transform)
                {
                    LangButton btn = item.GetComponent<LangButton>();
                    if (btn != null)
                    {
                        list.Add(btn);
                    }
                }

                _buttons = list;
            }

            RefreshCurrentLanguage();
        }

        private void RefreshCurrentLanguage()
        {
            LanguageCode lang = GamePrefs.GetLanguage();

            for (int i = 0; i < _buttons.Count; i++)
            {
                LangButton btn = _buttons[i];
                // The button matching the saved language gets the active sprite and colour, and
                // all others get the inactive ones.
                if (btn.Lang == lang)
                {
                    _buttons[i].RefreshSelected(ActiveSprite, ActiveColor);
                }
                else
                {
                    _buttons[i].RefreshSelected(NotActiveSprite, NotActiveColor);
                }
            }
        }
    }
}
