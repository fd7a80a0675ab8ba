/*
 * Drives the settings screen and the screens it opens through Player commands, reading labels and
 * sliders through Session.Find. It covers volumes, languages, the policy screen, transfer codes
 * and the cloud snapshot. Tests that must survive a restart first run with Isolated.Run, then
 * continue under Isolated.Restart, which sees only what the first part saved. Printed collects
 * console lines while commands run, and the sound sources are reached through reflection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;
using Example;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings screen and the screens it opens, through the start's scene and commands.</summary>
    public class SettingsTests
    {
        private static Player ToSettings(Player player)
        {
            // From the level map, the menu comes first, then the settings.
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/SettingsButton");
            Assert.Equal("screen: SettingsFrame", player.Screen);
            return player;
        }

        /// <summary>The same player's next start: through the splash to the menu.</summary>
        private static Player Restarted()
        {
            var player = new Player();
            player.Wait(3.2f);
            Assert.Equal("screen: SplashFrame", player.Screen);
            return player;
        }

        private static TextMeshProUGUI Label(string path)
        {
            return Session.Find(path).GetComponent<TextMeshProUGUI>();
        }

        /// <summary>What the game prints to the console (the stand-ins' lines) while commands run.</summary>
        private static string Printed(Player player, params string[] commands)
        {
            string text = null;
            // The commands run inside the callback, so their console lines fall within what is
            // collected. The text is read before the callback returns.
            Game.Tests.Printed.Run(printed =>
            {
                player.Do(commands);
                text = printed.ToString();
            });
            return text;
        }

        /// <summary>
        /// The one-shot source; nothing public hands it out, as in the game, where only the
        /// speakers hear it.
        /// </summary>
        private static AudioSource SoundSource()
        {
            // A non-public static property is read by reflection. If GetProperty finds no property
            // by that name it returns null, and GetValue then throws.
            return (AudioSource)typeof(AudioAccess).GetProperty("SoundSource", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static AudioSource LoopSource(string clipName)
        {
            // Returns null when no looping source plays a clip of that name. "Fon" is the looping
            // source the music slider drives.
            return Array.Find(SoundSource().GetComponents<AudioSource>(), s => s.loop && s.clip.name == clipName);
        }

        [Fact]
        public void SlidersSetTheVolumesTheNextSoundsPlayAtAndTheNextStartKeeps()
        {
            Isolated.Run(typeof(SettingsTests), nameof(SlideTheVolumes));
            Isolated.Restart(typeof(SettingsTests), nameof(VolumesAreBack));
        }

        private static void SlideTheVolumes()
        {
            var player = ToSettings(Player.AtLevelMap());
            player.Do("slide SettingsFrame/SoundSlider 0.25", "slide SettingsFrame/MusicSlider 0.5");
            // The music slider sets the looping source's volume at once. The sound volume shows
            // only once a later one-shot plays, here the back button's click.
            Assert.Equal(0.5f, LoopSource("Fon").volume);
            player.Do("click SettingsFrame/BackButton");
            Assert.Equal(0.25f, SoundSource().lastVolume);
            player.NoErrors();
        }

        private static void VolumesAreBack()
        {
            var player = Restarted();
            Assert.Equal(0.5f, LoopSource("Fon").volume);
            player.Do("click SplashFrame/SettingsButton");
            // The first click after the restart already plays at the saved 0.25.
            Assert.Equal(0.25f, SoundSource().lastVolume);
            Assert.Equal(0.25f, Session.Find("SettingsFrame/SoundSlider").GetComponent<Slider>().value);
            Assert.Equal(0.5f, Session.Find("SettingsFrame/MusicSlider").GetComponent<Slider>().value);
            player.NoErrors();
        }

        // The data's other columns repeat the English text, so the labels' fonts tell which
        // language they were read in.
        [Fact]
        public void LanguageStartsAsTheDevicesThenThePlayersChoiceReachesEveryLabelAndTheNextStart()
        {
            Isolated.Run(typeof(SettingsTests), nameof(ChooseLanguages));
            Isolated.Restart(typeof(SettingsTests), nameof(LanguageIsBack));
        }

        private static void ChooseLanguages()
        {
            var device = CultureInfo.CurrentUICulture;
            // A Korean device language, restored in the finally block, makes the start pick the
            // device's language before any choice is made.
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            try
            {
                var player = ToSettings(Player.AtLevelMap());
                Assert.Equal("KOR", Label("SettingsFrame/LangDescription").text);
                // Escape held for a few frames on the list goes back to the settings, no further.
                player.Do("click SettingsFrame/LangButton");
                // Escape is held for 0.1 seconds, several frames, yet the screen only goes back to
                // the settings.
                Input.SetKey(KeyCode.Escape, true);
                player.Wait(0.1f);
                Input.SetKey(KeyCode.Escape, false);
                Assert.Equal("screen: SettingsFrame", player.Screen);
                player.Do("click SettingsFrame/LangButton", "click LanguageFrame/tr");
                Assert.Equal("TUR", Label("SettingsFrame/LangDescription").text);
                player.Do("click SettingsFrame/RightButton");
                Assert.Equal("ENG", Label("SettingsFrame/LangDescription").text);
                // Right from TUR gives ENG, so left from ENG gives TUR and a second left gives
                // THA. The order of the list is therefore THA, TUR, ENG.
                player.Do("click SettingsFrame/LeftButton", "click SettingsFrame/LeftButton");
                Assert.Equal("THA", Label("SettingsFrame/LangDescription").text);

                player.Do("click SettingsFrame/MenuButton");
                // A Thai font on a screen opened after the choice shows the language reached
                // labels outside the settings screen.
                Assert.Equal("Thai", Label("SplashFrame/Menu_Play").font.name);
                player.Do("click SplashFrame/PlayButton");
                Assert.Equal("Thai", Label("LevelsFrame/Menu_Levels").font.name);
                Assert.Equal("Levels", Label("LevelsFrame/Menu_Levels").text);
                player.NoErrors();
            }
            finally
            {
                CultureInfo.CurrentUICulture = device;
            }
        }

        private static void LanguageIsBack()
        {
            var player = Restarted();
            // The Thai font after the restart shows the choice was saved.
            Assert.Equal("Thai", Label("SplashFrame/Menu_Play").font.name);
            player.NoErrors();
        }

        [Fact]
        public void PolicyOpensItsLinkAndAcceptsOrQuits()
        {
            Isolated.Run(typeof(SettingsTests), nameof(ReadThePolicy));
        }

        private static void ReadThePolicy()
        {
            var player = ToSettings(Player.AtLevelMap());
            // Reaching the level map already accepts the policy, so opening the policy here only
            // shows it again.
            Assert.True(GamePrefs.IsPolicyAccepted);
            player.Do("click SettingsFrame/PolicyButton");
            Assert.Equal("screen: PolicyFrame", player.Screen);
            // 400 points wide from 40,527 at 18 points a character: the second line begins "the
            // privacy policy", the link from its fifth character.
            Assert.DoesNotContain("OpenURL", Printed(player, "click PolicyFrame/PolicyText 60 470"));
            Assert.Contains("[Application] OpenURL https://example.org/privacy", Printed(player, "click PolicyFrame/PolicyText 200 470"));
            player.Do("click PolicyFrame/AcceptButton");
            Assert.Equal("screen: SplashFrame", player.Screen);
            player.Do("click SplashFrame/SettingsButton", "click SettingsFrame/PolicyButton", "click PolicyFrame/DeclineButton");
            // Declining quits the whole session.
            Assert.True(player.Session.IsQuit);
            player.NoErrors();
        }

        [Fact]
        public void TransferCodeOfTodayReplacesTheProgressAndAWrongOneChangesNothing()
        {
            Isolated.Run(typeof(SettingsTests), nameof(ApplyTransferCodes));
        }

        private static void ApplyTransferCodes()
        {
            var player = ToSettings(Player.AtLevelMap());
            player.Do("click SettingsFrame/TicketsButton");
            Assert.Equal("screen: ChangeStateFrame", player.Screen);
            // The expected balances, tiles and creatures checked below all come from these
            // numbers.
            string code = ChangeStateTool.Calculate(500, 20, 5000, 300, 7, 2, 4, 5, 6, 7);
            string before = string.Join("\n", Session.State());

            // The code up to its last ";" is kept and its last part is replaced, giving "Invalid
            // code". The next input, three parts with no key, gives "Invalid key".
            player.Do("type ChangeStateFrame/InputField " + code.Substring(0, code.LastIndexOf(';') + 1) + "AAAAAA==", "click ChangeStateFrame/UpgradeButton");
            Assert.Equal("Invalid code", Label("ChangeStateFrame/ErrorText").text);
            player.Do("type ChangeStateFrame/InputField 500;20;5000", "click ChangeStateFrame/UpgradeButton");
            Assert.Equal("Invalid key", Label("ChangeStateFrame/ErrorText").text);
            // Neither wrong input changed any saved state.
            Assert.Equal(before, string.Join("\n", Session.State()));

            player.Do("type ChangeStateFrame/InputField " + code, "click ChangeStateFrame/UpgradeButton");
            // The old progress went whole, the policy consent with it: the menu asks for it again.
            Assert.Equal("screen: PolicyFrame", player.Screen);
            player.Do("click PolicyFrame/AcceptButton", "click SplashFrame/PlayButton");
            // Levels 17 to 20 have three stars, level 21 is selected and level 22 is locked, so
            // the code opened 20 levels.
            Assert.Contains("tiles: 17(***) 18(***) 19(***) 20(***) 21(selected) 22(locked)", player.Output.ToString());
            Assert.Equal("  balances: Rune0=4 Rune1=5 Rune2=6 Rune3=7 Coins=5000 Sapphire=300 Hearts=4 Bomb=7 Multy=7 Electro=7", Session.State()[0]);
            // The creatures of the first 20 levels are found, at level 1; the next one is not.
            var creatures = new[] { PokemonType.LaserAim, PokemonType.FireBoom, PokemonType.GameTime, PokemonType.BallSwitcher, PokemonType.Helper };
            // The first four creatures read 1, and -1 marks the fifth, which has not been found.
            Assert.Equal(new[] { 1, 1, 1, 1, -1 }, Array.ConvertAll(creatures, PokemonTool.UpgradeLevel.GetValue));
            player.NoErrors();
        }

        [Fact]
        public void CloudSnapshotOfTheMapComesBackAndOneOfAnotherVersionIsRefused()
        {
            Isolated.Run(typeof(SettingsTests), nameof(UseTheCloud));
        }

        private static void UseTheCloud()
        {
            // The level map's AutoSave took the snapshot: level 1 without stars, 100 coins, 4 hearts.
            var player = ToSettings(Player.AtLevelMap());
            // The leaderboard button posts the current points, 0 for a new player.
            Assert.Contains("[PlayGames] leaderboard Points score=0", Printed(player, "click SettingsFrame/LeaderboardButton"));

            var levels = GamePrefs.GetLevels();
            levels[0] = 3;
            GamePrefs.SetLevels(levels);
            CurrencyTool.Currency.SetValue(CurrencyType.Coins, 5);
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, 1);
            player.Do("click SettingsFrame/CloudButton");
            // The cloud button restores the snapshot: level 1 without stars, 100 coins and 4
            // hearts, undoing the changes just made.
            Assert.Equal(0, GamePrefs.GetLevels()[0]);
            Assert.Equal(100f, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
            Assert.Equal(4, GamePrefs.GetCurrentHearts());
            player.NoErrors();

            var other = CloudInfo.CreateCloudInfo();
            // The snapshot's Version is set to 101, which the cloud button refuses. It logs an
            // error and leaves the coins at 5.
            other.Version = 101;
            PlayGamesService.WriteSnapshot(SerializeHelper.Serialize(other));
            CurrencyTool.Currency.SetValue(CurrencyType.Coins, 5);
            player.Do("click SettingsFrame/CloudButton");
            Assert.Contains("Save version not supported", string.Join("\n", player.Errors));
            Assert.Equal(5f, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
        }
    }
}
