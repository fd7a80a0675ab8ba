/*
 * Drives the end-of-level result panel: star row, coin score, bonus text, then crediting currency.
 * Show stores the amounts, formats the score and bonus texts, checks the star count, resets every
 * star to disabled and starts DoAnimation when at least one star was earned. DoAnimation lights
 * the stars one by one with sounds and blinks one star when fewer than three were earned. It then
 * refreshes the frame colors and calls RefreshStarText, which sets the final sprites, shows bonus
 * or praise text, refreshes quests and adds coins and sapphires through CurrencyTool. _isRefreshed
 * limits RefreshStarText to one run per Show, so currency is credited only once even if it is
 * called from another place too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Game.Enums;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.Game.Core.Prefs.DataContracts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarsBlinkEffect : MonoBehaviour 
{
    #region [Public-fields]

    [Tooltip("Спрайт для зажженой звездочки")]
    public Sprite EnabledStarSprite;

    [Tooltip("Список для выключенной звездочки")]
    public Sprite DisabledStarSprite;

    [Tooltip("Список звездочек")]
    public Image[] StarsCollection;

    public TextMeshProUGUI StarText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI BonusText;

    public WinFrame RefreshColorsFrame;

    #endregion

    /// <summary>
    /// The amounts are kept in ObscuredValue wrappers and read back through GetValue.
    /// </summary>
    private ObscuredValue<int> _coins = new ObscuredValue<int>(0);
    private ObscuredValue<int> _additionalCoins = new ObscuredValue<int>(0);
    private ObscuredValue<int> _cristallsCount = new ObscuredValue<int>(0);

    /// <summary>
    /// The earned star count set by Show, checked there to lie between 0 and
    /// StarsCollection.Length.
    /// </summary>
    [Tooltip("Сколько звезд (результат)")]
    private int _result = 2;

    [Tooltip("Время зажигания звездочки")]
    public float EnableTimeInterval = 0.55f;

    [Tooltip("Время мерцания звездочки")]
    public float DisableTimeInterval = 0.5f;

    [Tooltip("Частота мерцания звездочки (раз за время мерцания)")]
    public float DisableFrequency = 6f;

    [Tooltip("Процент активности мерцания")]
    public float DisableFrequencyPercent = 0.4f;

    private bool _isRefreshed = false;

    #region [Editor-methods]

    public IEnumerator DoAnimation()
    {
        yield return new WaitForSeconds(EnableTimeInterval);

        // Lights _result + 1 stars, capped at the array length, so the first unearned star is also
        // lit before it blinks and goes out. With 3 stars and _result 2, all three light up. Only
        // indices 0 to 2 play a sound.
        for (int i = 0; i < Mathf.Min(StarsCollection.Length, (_result + 1)); i++)
        {
            StarsCollection[i].sprite = EnabledStarSprite;

        	switch (i)
        	{
        		case 0:
					AudioAccess.PlaySound(SoundType.Star_0, false);
					break;
				case 1:
					AudioAccess.PlaySound(SoundType.Star_1, false);
					break;
				case 2:
					AudioAccess.PlaySound(SoundType.Star_2, false);
					break;
			}

            yield return new WaitForSeconds(EnableTimeInterval);
        }

        
        // One blink period is split into on and off parts; with defaults 0.5/6 ≈ 0.083 s, 40% on
        // ≈ 0.033 s, 60% off ≈ 0.05 s.
        float onTime = DisableTimeInterval / DisableFrequency * DisableFrequencyPercent;
        float offTime = onTime / DisableFrequencyPercent * (1 - DisableFrequencyPercent);

        float timer = 0;

        // The star just past the earned ones, or the last star when all are earned. With 3 stars,
        // _result 1 gives index 1 and _result 3 gives index 2.
        int index = _result == StarsCollection.Length ? _result - 1 : _result;

		// Blinks only when fewer than three stars were earned. Each pass adds one on+off period,
		// so with the defaults the loop runs about 6 times, covering about 0.5 s.
		if (_result < 3)
        {
        	AudioAccess.PlaySound(SoundType.Loss, false);

			while (timer < DisableTimeInterval)
            {
                yield return new WaitForSeconds(onTime);
                StarsCollection[index].sprite = DisabledStarSprite;
                yield return new WaitForSeconds(offTime);
                StarsCollection[index].sprite = EnabledStarSprite;
                timer += onTime + offTime;
            }
        }

        yield return new WaitForSeconds(onTime);

		if (_result == 3)
		{
			AudioAccess.PlaySound(SoundType.LevelComplete, false);
		}

        RefreshColorsFrame.RefreshColors();
        RefreshStarText();
        // The blinking star ends disabled when it was not earned, and enabled only when every star
        // in the collection was earned.
        StarsCollection[index].sprite = StarsCollection.Length > _result ? DisabledStarSprite : EnabledStarSprite;
    }

    public void RefreshStarText()
    {
        if (_isRefreshed)
        {
            return;
        }

        _isRefreshed = true;

        // Fixed to three stars, so StarsCollection needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            StarsCollection[i].sprite = i >= _result ? DisabledStarSprite : EnabledStarSprite;
        }

        // Bonus text takes precedence: the praise text appears only with no bonus and exactly
        // three stars.
        if (_additionalCoins.GetValue() > 0 || _cristallsCount.GetValue() > 0)
        {
            BonusText.gameObject.SetActive(true);
        }
        else if (_result == 3)
        {
            StarText.enabled = true;
            StarText.text = GetStarText();
        }

        if(QuestControl.LastQuestControl != null)
        {
            QuestControl.LastQuestControl.RefreshQuests();
        }

        // Coins are the score plus the bonus; for example, 40 + 10 credits 50 coins.
        if ((_coins.GetValue() + _additionalCoins.GetValue()) > 0)
        {
            CurrencyTool.AppendCurrency(Affilation.StageEnd, CurrencyType.Coins,
                _coins.GetValue() + _additionalCoins.GetValue(), 0.5f, true);
        }

        if (_cristallsCount.GetValue() > 0)
        {
            CurrencyTool.AppendCurrency(Affilation.StageEnd, CurrencyType.Sapphire, _cristallsCount.GetValue(), 0.5f, true);
        }
    }

    /// <summary>
    /// Picks a WinType name and translates it through the string-name lookup. RefreshStarText calls
    /// this only when _result is 3, so the default branch is the one used from there.
    /// </summary>
    private string GetStarText()
    {
    	int index;

    	// ReSharper disable once SwitchStatementMissingSomeCases
        switch (_result)
        {
            case 0:
            case 1:
                index = (int) WinType.C_GIVE_MORE;
                break;

            case 2:
                // Random.Range with int bounds excludes the upper one, so this yields 0 or 1, an
                // even choice between two texts.
                index = UnityEngine.Random.Range(0, 2) == 0 ? (int) WinType.GOOD : (int) WinType.C_GOOD_WORK;
                break;

            default:
                // Draws from MAX_SCORE to AMBITIOUS inclusive, which relies on the WinType values
                // between them being contiguous.
                index = UnityEngine.Random.Range((int) WinType.MAX_SCORE, (int) WinType.AMBITIOUS + 1);
                break;
        }

    	return TranslateHelper.GetTextValue(((WinType) index).ToString());
    }

    /// <summary>
    /// Entry point: must be called before DoAnimation or RefreshStarText, and it resets
    /// _isRefreshed so the new amounts can be credited.
    /// </summary>
    public void Show(int stars, int score, int additionalCoins, int winStarsCount, int maxScore)
    {
        _isRefreshed = false;
        _coins.SetValue(score);
        _additionalCoins.SetValue(additionalCoins);
        _cristallsCount.SetValue(winStarsCount);

        // A score at or above maxScore shows only the score; otherwise it shows "score/max".
        if (score >= maxScore)
        {
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color> {1}", score, CurrencyTool.GetCurrencySprite(CurrencyType.Coins));
        }
        else
        {
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color>/{1} {2}", score, maxScore, CurrencyTool.GetCurrencySprite(CurrencyType.Coins));
        }

        BonusText.gameObject.SetActive(false);

        if (additionalCoins > 0 || winStarsCount > 0)
        {
            // The sapphire part comes first, followed by two spaces and then the coin part.
            BonusText.text = string.Empty;
            if (winStarsCount > 0)
            {
                BonusText.text += CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, "+" + winStarsCount, true) + "  ";
            }

            if (additionalCoins > 0)
            {
                BonusText.text += CurrencyTool.GetCurrencyString(CurrencyType.Coins, "+" + additionalCoins, true);
            }
        }

        StarText.enabled = false;
        StarText.text = string.Empty;
        _result = stars;

        // The checks run after the texts are written, so a bad star count throws with the texts
        // already updated.
        if (_result > StarsCollection.Length)
        {
            throw new InvalidOperationException("StarsEffectController: result value greater then stars collection length");
        }

        if (_result < 0)
        {
            throw new InvalidOperationException("StarsEffectController: result less then zero!");
        }

        for (int i = 0; i < StarsCollection.Length; i++)
        {         
            StarsCollection[i].sprite = DisabledStarSprite;
        }

        // With zero stars the coroutine does not start, so this path never calls RefreshStarText
        // or credits currency.
        if (_result > 0)
        {
            StartCoroutine(DoAnimation());
        }
    }

    #endregion
}
