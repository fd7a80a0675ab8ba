/*
 * Shows an animated loading message while a rewarded video loads, and shows the video once it is
 * ready. Update rechecks whenever _wait allows, and a tap or Escape closes the frame and clears
 * the ad's loading flag.
 */
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class LoadingVideoFrame : FrameBase
    {
        private int _pointsCount;
        public TextMeshProUGUI LoadingText;
        private CheckWait _wait = new CheckWait(1000);
        private DateTime _beginVideoLoad;

        private void OnEnable()
        {
            _beginVideoLoad = DateTime.Now;
            _wait.Process(DateTime.Now.AddDays(-1));
            Translate();
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        private void Update()
        {
            // The close check runs before the wait gate, so a tap or Escape is handled on any
            // frame.
            if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
                if (this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(false);
                    AdHelper.VideoAd.LoadingProgress = false;
                    return;
                }

            if (!_wait.Check()) return;

            if (RewardedVideo.IsInited && AdHelper.VideoAd.IsVideoLoaded)
            {
                AdHelper.VideoAd.Show();
                this.gameObject.SetActive(false);
                return;
            }

            // The dots are padded on both sides of the translated text. _pointsCount cycles 0, 1,
            // 2, 3 and back to 0.
            LoadingText.text = new string('.', _pointsCount) + TranslateHelper.GetTextValue("Menu_LoadingVideo") + new string('.', _pointsCount);

            _pointsCount++;
            if (_pointsCount > 3)
                _pointsCount = 0;
        }
    }
}
