/*
 * Runs the settings screen. On first refresh, OnFrameRefresh looks up the sliders, fill images and
 * language label by child path. It then loads the sound and music volumes into the sliders and
 * mirrors them in the fill images. The slider callbacks use those cached fields, so they work only
 * after a refresh has run, and they write each change back to AudioAccess and save it. The arrow
 * buttons step through languages with wrap-around, then relabel and re-translate the frame. Other
 * buttons open the policy, tickets, language, leaderboard and saved-games screens, or return to
 * the menu.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class SettingsFrame : FrameBase
    {
        Slider _soundSlider;
        Slider _musicSlider;

        Image _soundValueImage;
        Image _musicValueImage;

        TextMeshProUGUI _langDescription;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }

        protected override void OnFrameRefresh()
        {
            // Each lookup runs only while its field is null, so the children are found once and
            // cached.
            if (_soundSlider == null)
                _soundSlider = this.gameObject.transform.Find("SoundSlider").GetComponent<Slider>();

            if (_musicSlider == null)
                _musicSlider = this.gameObject.transform.Find("MusicSlider").GetComponent<Slider>();

            if (_soundValueImage == null)
                _soundValueImage = this.gameObject.transform.Find("SoundSlider/FillImage").GetComponent<Image>();

            if (_musicValueImage == null)
                _musicValueImage = this.gameObject.transform.Find("MusicSlider/FillImage").GetComponent<Image>();

            if (_langDescription == null)
                _langDescription = this.gameObject.transform.Find("LangDescription").GetComponent<TextMeshProUGUI>();

            _soundSlider.value = AudioAccess.SoundVolume;
            _musicSlider.value = AudioAccess.MusicVolume;

            // Unity clamps fillAmount to 0 to 1, so the fill follows the slider exactly only for
            // values in that range.
            _soundValueImage.fillAmount = _soundSlider.value;
            _musicValueImage.fillAmount = _musicSlider.value;


            OnLanguageChanged();
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);
            switch (button.name)
            {
                case "PolicyButton":
                    FrameCanvasSystem.Instanse.ShowPolicyFrame();
                    break;
                case "TicketsButton":
                    FrameCanvasSystem.Instanse.ShowTickets();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "LeaderboardButton":
                    Assets.Helpers.GooglePlayServicesHelper.ShowLeaderboards(LeaderBoardType.Points);
                    break;
                case "CloudButton":
                    Assets.Helpers.GooglePlayServicesHelper.ShowSavedGames();
                    break;
                case "LangButton":
                    FrameCanvasSystem.Instanse.ShowLanguageForm();
                    break;
                case "LeftButton":
                    // Left and right step the language number by one; ChangeLanguage wraps values
                    // that fall out of range.
                    ChangeLanguage((int)GamePrefs.GetLanguage() - 1);
                    break;
                case "RightButton":
                    ChangeLanguage((int)GamePrefs.GetLanguage() + 1);
                    break;
            }
        }

        private void ChangeLanguage(int nextLanguage)
        {
            // Below 0 wraps to LastLanguage, and above LastLanguage wraps to 0. With LastLanguage
            // at 5, stepping right from 5 gives 0 and stepping left from 0 gives 5.
            if (nextLanguage < 0)
                nextLanguage = (int)LanguageHelper.LastLanguage;
            else if (nextLanguage > (int)LanguageHelper.LastLanguage)
                nextLanguage = 0;

            // The language changes first, then the label and the frame's texts are refreshed to
            // match it.
            TranslateHelper.ChangeLanguage((LanguageCode)nextLanguage);
            OnLanguageChanged();
            Translate();
        }

        private void OnLanguageChanged()
        {
            // The label shows the LanguageIsoEnum member name that has the same number as the
            // current language.
            _langDescription.text = ((LanguageIsoEnum)GamePrefs.GetLanguage()).ToString();
        }

        public void OnSoundValueChanged()
        {
            AudioAccess.SoundVolume = _soundSlider.value;
            _soundValueImage.fillAmount = _soundSlider.value;
            AudioAccess.SaveAndRefreshVolumes();
        }

        public void OnMusicValueChanged()
        {
            AudioAccess.MusicVolume = _musicSlider.value;
            _musicValueImage.fillAmount = _musicSlider.value;
            AudioAccess.SaveAndRefreshVolumes();
        }
    }
}
