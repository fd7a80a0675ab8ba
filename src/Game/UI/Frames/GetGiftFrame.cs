/*
 * Daily gift popup: on enable it shows the sprite and reward text for the next gift day. The next
 * mouse press or Escape while it is active grants that day's reward, records the claim in
 * QuestPrefs and hides the frame. Days 0 to 2 carry rewards that grow with the day, while day 3 is
 * consumed at once with no reward. Coin and sapphire amounts come from the helper methods below
 * plus pokemon skill bonuses. GetGiftText uses the same helpers, so the shown numbers match what
 * GetGift adds, and after a claim the gift button, quest score and heart bar are refreshed.
 */
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class GetGiftFrame : FrameBase
    {
        private const int HeartSpriteIndex = 1;
        private const int QuestPointSpriteIndex = 7;
        private const int MultyColorSpriteIndex = 11;
        private const int BombSpriteIndex = 8;
        private const int ElectroSpriteIndex = 10;
        private const int PackSpriteIndex = 9;

        private const int GiftCoinsCount = 500;
        private const int GiftSaphiresCount = 5;

        public Sprite[] Gifts;
        public Image GiftImg;
        public TextMeshProUGUI GiftText;

        /// <summary>
        /// Each time Check returns true in Update, the gift animation is replayed.
        /// </summary>
        private CheckWait _check = new CheckWait(3000);

        private void Update()
        {
            if (_check.Check())
            {
                GiftImg.gameObject.GetComponent<Animator>().Play("Gift");
            }

            // The claim hides the frame, so one press grants a single gift.
            if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
            {
                if (gameObject.activeSelf)
                {
                    int giftDay = QuestPrefs.GetNextGiftDay();
                    GetGift(giftDay);
                    // Recorded after GetGift, so the day passed to it is the one that was shown.
                    QuestPrefs.OnGiftGet();
                    OnAfterGetGift();
                }
            }
        }

        private void OnAfterGetGift()
        {
            // Each static reference is checked for null before it is refreshed to show the new
            // totals.
            if (GiftButton.LastButton != null)
            {
                GiftButton.LastButton.RefreshButton();
            }

            if (QuestScore.LastQuestScore != null)
            {
                QuestScore.LastQuestScore.OnEnable();
            }

            if (HeartBar.LastInstance != null)
            {
                HeartBar.LastInstance.OnEnable();
            }

            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Day 3 gives nothing: it is recorded as claimed and the frame closes before any
            // sprite is set, so Gifts is indexed only with days 0 to 2.
            if (QuestPrefs.GetNextGiftDay() == 3)
            {
                QuestPrefs.OnGiftGet();
                OnAfterGetGift();
                return;
            }

            GiftImg.sprite = Gifts[QuestPrefs.GetNextGiftDay()];
            GiftImg.gameObject.GetComponent<Animator>().Play("Gift");
            GiftText.text = GetGiftText(QuestPrefs.GetNextGiftDay());
        }

        private void GetGift(int giftDay)
        {
            if (giftDay == 3)
            {
                return;
            }

            switch (giftDay)
            {
                // Day n grants n+1 hearts plus one item: Multy on day 0, Bomb on day 1 and Electro
                // on day 2.
                case 0:
                    GamePrefs.AppendHeart();
                    CurrencyTool.Currency.AppendValue(CurrencyType.Multy, 1);
                    break;
                case 1:
                    CurrencyTool.Currency.AppendValue(CurrencyType.Bomb, 1);
                    GamePrefs.AppendHeart();
                    GamePrefs.AppendHeart();
                    break;
                case 2:
                    CurrencyTool.Currency.AppendValue(CurrencyType.Electro, 1);
                    GamePrefs.AppendHeart();
                    GamePrefs.AppendHeart();
                    GamePrefs.AppendHeart();
                    break;
            }

            // Rune0 tokens start on day 2, since GetTokenCount gives 0, 0 and 1 for days 0 to 2.
            if (GetTokenCount(giftDay) > 0)
            {
                CurrencyTool.AppendCurrency(Affilation.None, CurrencyType.Rune0, GetTokenCount(giftDay), 0.5f,false);
            }

            if (GetSaphiresCount(giftDay) > 0)
            {
                // Sapphires are the base (5, 15 or 25 for days 0 to 2) plus the flat GiftSapphires
                // skill value.
                CurrencyTool.AppendCurrency(
                    Affilation.None,
                    CurrencyType.Sapphire,
                    GetSaphiresCount(giftDay) + PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.GiftSapphires),
                    0.5f,
                    false);
            }

            // Coins are always granted: the base plus the GiftCoins skill percentage.
            CurrencyTool.AppendCurrency(
                Affilation.None,
                CurrencyType.Coins,
                GetGiftCoinsCount(giftDay) + GetGiftAppendCoinsCount(giftDay),
                0.5f,
                false);
        }

        private string GetGiftText(int giftDay)
        {
            string result = string.Empty;

            // Capped by the free heart slots: on day 2 with one slot free, the text shows 1 heart.
            int heartCount = Mathf.Min(giftDay + 1, GamePrefs.GetMaxHearts() - GamePrefs.GetCurrentHearts());

            if (heartCount > 0)
            {
                result = CurrencyTool.GetCurrencyString(CurrencyType.Hearts, heartCount, CurrencyDockingType.Left) + " ";
            }

            switch (giftDay)
            {
                case 0:
                    result += GetSpriteText(MultyColorSpriteIndex) + " 1 ";
                    break;
                case 1:
                    result += GetSpriteText(BombSpriteIndex) + " 1 ";
                    break;
                case 2:
                    result += GetSpriteText(ElectroSpriteIndex) + " 1 ";
                    break;
            }

            if (GetTokenCount(giftDay) > 0)
            {
                result += CurrencyTool.GetCurrencyString(CurrencyType.Rune0, GetTokenCount(giftDay), CurrencyDockingType.Left)+" ";
            }

            // The sapphire skill bonus is shown as "base+bonus", as GetGift adds it.
            if (GetSaphiresCount(giftDay) > 0 ||
                PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.GiftSapphires) > 0)
            {
                // GetSaphiresCount is at least 5 for days 0 to 2, so with a skill bonus the
                // "base+bonus" branch is taken, e.g. "15+3" on day 1.
                if (GetSaphiresCount(giftDay) > 0)
                {
                    if (PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.GiftSapphires) >
                        0)
                    {
                        result += CurrencyTool.GetCurrencyString(CurrencyType.Sapphire,
                            GetSaphiresCount(giftDay).ToString() + "+" +
                            PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType
                                .GiftSapphires).ToString(), CurrencyDockingType.Left)+" ";
                    }
                    else
                    {
                        result += CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, GetSaphiresCount(giftDay), CurrencyDockingType.Left) +" ";
                    }
                }
                else if (PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType
                        .GiftSapphires) > 0)
                {
                    result += CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.GiftSapphires), CurrencyDockingType.Left)+" ";
                }
            }


            // With a GiftCoins bonus the coins show as "base+bonus", e.g. "1000+100" on day 1 with
            // a 10 percent skill.
            if (GetGiftAppendCoinsCount(giftDay) > 0)
            {
                result += CurrencyTool.GetCurrencyString(CurrencyType.Coins,
                   GetGiftCoinsCount(giftDay).ToString() + "+" + GetGiftAppendCoinsCount(giftDay).ToString(),
                    CurrencyDockingType.Left);
            }
            else
            {
                result += CurrencyTool.GetCurrencyString(CurrencyType.Coins, GetGiftCoinsCount(giftDay),
                    CurrencyDockingType.Left);
            }

            return result;
        }

        private int GetTokenCount(int giftDay)
        {
            // Gives 0 for days 0 and 1, then one more per day, so day 2 gives 1.
            return Mathf.Max(0, giftDay - 1);
        }

        private int GetSaphiresCount(int giftDay)
        {
            // 5 times an odd factor: day 0 gives 5, day 1 gives 15 and day 2 gives 25.
            return GiftSaphiresCount* (giftDay*2 + 1);
        }

        private int GetGiftAppendCoinsCount(int giftDay)
        {
            int coinsCount = GiftCoinsCount * (giftDay + 1);

            // Multiplies before the integer division, so the fraction is dropped only once: 1500
            // coins with a 7 percent skill gives 10500/100 = 105.
            return coinsCount * PokemonTool.GetCurrentLevelSkillValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.GiftCoins)/100;
        }

        private int GetGiftCoinsCount(int giftDay)
        {
            // 500 times the day number plus one: 500, 1000 and 1500 for days 0 to 2.
            return GiftCoinsCount * (giftDay + 1);
        }

        private string GetSpriteText(int spriteIndex)
        {
            // A TextMeshPro sprite tag, which draws sprite number spriteIndex from the text's
            // sprite asset inline.
            return string.Format("<sprite={0}>", spriteIndex);
        }
    }
}
