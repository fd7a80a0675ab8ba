using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Game.Enums;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shipped data in src/Resources, read through the code that uses it.
    /// </summary>
    public class DataTests : IDisposable
    {
        private const string PrefsVariable = "GAME_PREFS_FILE";
        private readonly string _previousPrefs = Environment.GetEnvironmentVariable(PrefsVariable);

        public DataTests()
        {
            FreshStart();
        }

        public void Dispose()
        {
            ForgetCachedData();
            Environment.SetEnvironmentVariable(PrefsVariable, _previousPrefs);
        }

        // A fresh prefs file with nothing cached from data or prefs, as a fresh process starts.
        private static void FreshStart()
        {
            Environment.SetEnvironmentVariable(PrefsVariable,
                Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json"));
            ForgetCachedData();
            // No screens: a found creature is then not shown in a popup.
            FrameCanvasSystem.Instanse = null;
        }

        private static void ForgetCachedData()
        {
            foreach (FieldInfo field in typeof(DataBase).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                field.SetValue(null, null);
            }
            typeof(TranslateHelper).GetField("_currentLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(GamePrefs).GetField("_isNewPlayer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void LanguageItemsAreFoundByEnumAndByLowerCaseName()
        {
            Assert.Equal(Enum.GetValues(typeof(LanguageItemType)).Length, DataBase.GetLanguageItems().GetValues().Count);
            Assert.Equal("Play", DataBase.GetLanguageItems().GetById(LanguageItemType.MENU_PLAY).en);
            Assert.Equal(LanguageItemType.Menu_Free, DataBase.GetStringLanguageItems().GetById("menu_free").Type);
            Assert.Equal("Free", TranslateHelper.GetTextValue("Menu_Free"));

            // An unknown key is the harmless mistake: the lookup throws, the soft lookup gives null.
            Assert.Throws<ArgumentOutOfRangeException>(() => DataBase.GetStringLanguageItems().GetById("menu_nosuchtext"));
            Assert.Null(DataBase.GetStringLanguageItems().GetByIdOrEmpty("menu_nosuchtext"));
        }

        [Fact]
        public void EveryNameTheCodeBuildsHasAText()
        {
            var names = new List<string>();
            // StarsBlinkEffect.GetStarText, ShopItemButton ("iap_" + pack), QuestOfTheDayQuest.GetText.
            names.AddRange(Enum.GetNames(typeof(WinType)).Where(n => n != "Max"));
            names.AddRange(new[] { PurchaseType.bombpack5, PurchaseType.bombpack10, PurchaseType.bombpack30, PurchaseType.bombpack60 }
                .Select(p => "iap_" + p));
            names.AddRange(new[] { QuestOfTheDayType.Score, QuestOfTheDayType.Chain }.Select(q => "Quest_QuestOfTheDay_" + q));

            Assert.All(names, name => Assert.NotEmpty(TranslateHelper.GetTextValue(name)));
        }

        [Fact]
        public void FormattedTextsCarryThePlaceholdersTheirCallersFill()
        {
            Assert.Contains("<b>", TranslateHelper.GetTextValue(LanguageItemType.Pokemon_Founded, "<a>", "<b>"));
            Assert.Contains("<a>", TranslateHelper.GetTextValue(LanguageItemType.Pokemon_Founded, "<a>", "<b>"));
            var formatted = new[] { LanguageItemType.Puzzles_Unlock, LanguageItemType.Pokemon_CurrentLevel, LanguageItemType.Pokemon_NextLevel };
            Assert.All(formatted, type => Assert.Contains("<a>", string.Format(TranslateHelper.GetTextValue(type), "<a>")));

            // The other texts are shown as they are, so a brace would show on screen.
            Assert.All(DataBase.GetLanguageItems().GetValues()
                    .Where(row => row.Type != LanguageItemType.Pokemon_Founded && !formatted.Contains(row.Type)),
                row => Assert.DoesNotContain("{", row.en));
        }

        [Fact]
        public void TextsComeFromTheColumnOfTheSavedLanguage()
        {
            // The shipped columns all repeat English, so two are marked here to tell them apart.
            LanguageContract play = DataBase.GetLanguageItems().GetById(LanguageItemType.MENU_PLAY);
            play.de = "de " + play.en;
            play.ru = "ru " + play.en;

            GamePrefs.SaveLanguage(LanguageCode.de);
            Assert.Equal("de Play", TranslateHelper.GetTextValue(LanguageItemType.MENU_PLAY));
            TranslateHelper.ChangeLanguage(LanguageCode.ru);
            Assert.Equal("ru Play", TranslateHelper.GetTextValue(LanguageItemType.MENU_PLAY));
            Assert.Equal(LanguageCode.ru, GamePrefs.GetLanguage());

            // A language without translations shows the English text, never an empty one.
            TranslateHelper.ChangeLanguage(LanguageCode.ja);
            Assert.All(DataBase.GetLanguageItems().GetValues(), row => Assert.Equal(row.en, TranslateHelper.GetTextValue(row.Type)));
        }

        [Fact]
        public void PlayingFindsStageCreaturesAndPageStarsFindPageCreatures()
        {
            IList<PokemonContract> pages = DataBase.GetPokemonPages().GetValues();
            Assert.Equal(Enum.GetValues(typeof(PokemonType)).Length - 1, pages.Count + DataBase.GetPokemonStages().GetValues().Count);
            // The creatures LevelsFrame shows on pages 0 and 1.
            PokemonType firstPage = DataBase.GetPokemonPages().GetById(16).Type;
            PokemonType secondPage = DataBase.GetPokemonPages().GetById(32).Type;

            byte[] levels = GamePrefs.GetLevels();
            levels[0] = 1;
            PokemonTool.CheckPokemonsPage(0, levels);
            Assert.Equal(0, PokemonTool.UpgradeLevel.GetValue(PokemonType.LaserAim));
            Assert.Equal(-1, PokemonTool.UpgradeLevel.GetValue(PokemonType.FireBoom));
            Assert.Equal(-1, PokemonTool.UpgradeLevel.GetValue(firstPage));

            // Two stars on each level of page 0 reach its creature's goal; level 50 finds a trophy,
            // which has nothing to upgrade.
            for (int i = 0; i < 16; i++)
            {
                levels[i] = 2;
            }
            levels[49] = 1;
            PokemonTool.CheckPokemonsPage(0, levels);
            Assert.Equal(0, PokemonTool.UpgradeLevel.GetValue(firstPage));
            Assert.Equal(0, PokemonTool.UpgradeLevel.GetValue(PokemonType.FireBoom));
            Assert.Equal(-1, PokemonTool.UpgradeLevel.GetValue(secondPage));
            Assert.True(PokemonTool.IsMaxUpgradeLevel(PokemonType.Level50));
        }

        [Fact]
        public void NewPlayersPayLessForUpgradeLevelsTwoAndThree()
        {
            List<UpgradeContract> sheet = DataBase.Instance.LoadData<UpgradeContract>();
            var upgrades = DataBase.GetUpgrades();
            Assert.Equal(new[] { 250, 1250 }, new[] { upgrades.GetById(2).PuzzleCount, upgrades.GetById(3).PuzzleCount });
            Assert.Equal(new[] { 800, 1500 }, new[] { upgrades.GetById(2).ForcePrice, upgrades.GetById(3).ForcePrice });
            Assert.Equal(sheet[1].PuzzleCount, upgrades.GetById(1).PuzzleCount);
            // The top level has no row: that is how the game tells a creature is at its maximum.
            Assert.False(upgrades.IsExists(DataBase.MaxUpradeLevel));

            // A player with progress before the first look pays the sheet prices, which are higher.
            FreshStart();
            byte[] levels = GamePrefs.GetLevels();
            levels[0] = 3;
            GamePrefs.SetLevels(levels);
            upgrades = DataBase.GetUpgrades();
            Assert.Equal(sheet[2].PuzzleCount, upgrades.GetById(2).PuzzleCount);
            Assert.True(upgrades.GetById(2).PuzzleCount > 250 && upgrades.GetById(3).ForcePrice > 1500);
        }

        [Fact]
        public void CreatureRandomsSucceedRareTimesInTen()
        {
            var randoms = DataBase.GetPokemonsRandoms();
            int wins = Enumerable.Range(0, 10).Count(_ => randoms.GetById(PokemonType.LaserAim).IsGoodTry());
            Assert.Equal(DataBase.GetPokemons().GetById(PokemonType.LaserAim).Rare, wins);

            // A chest redraws until a roll succeeds, so a creature that can be upgraded needs a chance.
            Assert.All(DataBase.GetPokemons().GetValues().Where(p => p.MaxLevel > 0), p => Assert.InRange(p.Rare, 1, 10));
        }

        [Fact]
        public void GetLevelRedirectsLowIndicesAndWrapsTheRest()
        {
            int count = GamePrefs.SchemaCount;
            Assert.Same(GamePrefs.GetLevel(47), GamePrefs.GetLevel(2));
            Assert.Same(GamePrefs.GetLevel(1), GamePrefs.GetLevel(count + 1));
            for (int i = 0; i < GamePrefs.LevelCount; i++)
            {
                Assert.InRange(GamePrefs.GetLevel(i).Rows.Count, 3, 6);
            }
        }
    }
}
