using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AccessTests
    {
        private const string PrefsVariable = "GAME_PREFS_FILE";

        private static string FreshPrefsFile()
        {
            return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        }

        /// <summary>
        /// The one-shot source; nothing public hands it out, as in the game, where only the
        /// speakers hear it.
        /// </summary>
        internal static AudioSource SoundSource()
        {
            PropertyInfo property = typeof(AudioAccess).GetProperty("SoundSource", BindingFlags.NonPublic | BindingFlags.Static);
            return (AudioSource)property.GetValue(null);
        }

        internal static AudioSource LoopSource(string clipName)
        {
            return Array.Find(SoundSource().GetComponents<AudioSource>(), s => s.loop && s.clip.name == clipName);
        }

        [Fact]
        public void SavedVolumesComeBackAfterReloadAndReachTheSources()
        {
            string saved = FreshPrefsFile();
            string previous = Environment.GetEnvironmentVariable(PrefsVariable);
            try
            {
                Environment.SetEnvironmentVariable(PrefsVariable, saved);
                AudioAccess.SoundVolume = 0.3f;
                AudioAccess.MusicVolume = 0.6f;
                AudioAccess.SaveAndRefreshVolumes();
                AudioAccess.PlaySound(SoundType.Hit);
                Assert.Equal(0.3f, SoundSource().lastVolume);

                // A player with no saved volumes hears everything at full volume.
                Environment.SetEnvironmentVariable(PrefsVariable, FreshPrefsFile());
                AudioAccess.Init();
                AudioAccess.PlaySound(SoundType.Hit, false);
                Assert.Equal(1f, SoundSource().lastVolume);

                // Pointing back at the saved file reads it again from disk; Init applies it.
                Environment.SetEnvironmentVariable(PrefsVariable, saved);
                AudioAccess.Init();
                Assert.Equal(0.3f, AudioAccess.GetMinVolume());
                AudioAccess.PlaySound(SoundType.Hit);
                Assert.Equal(0.3f, SoundSource().lastVolume);
                AudioAccess.BeginMusic();
                Assert.Equal(0.6f, LoopSource("Fon").lastVolume);

                // The puzzle bar's tick plays at its share of the sound volume until it is ended.
                AudioAccess.PlayQuestPointsStart(0.15f);
                AudioSource tick = LoopSource("QuestPointsUp");
                Assert.True(tick.isPlaying);
                Assert.Equal(0.3f * 0.15f, tick.volume);
                AudioAccess.PlayQuestPointsEnd();
                Assert.False(tick.isPlaying);
            }
            finally
            {
                Environment.SetEnvironmentVariable(PrefsVariable, previous);
                File.Delete(saved);
            }
        }

        [Fact]
        public void DeviceLanguageMapsToItsCodeElseEnglish()
        {
            Assert.Equal(LanguageCode.ru, LanguageHelper.Convert(SystemLanguage.Russian));
            Assert.Equal(LanguageCode.en, LanguageHelper.Convert(SystemLanguage.Chinese));

            // Every language the game is translated to is picked up from some device language.
            var reached = new HashSet<LanguageCode>();
            foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
            {
                reached.Add(LanguageHelper.Convert(language));
            }
            Assert.Equal(Enum.GetValues(typeof(LanguageCode)).Length, reached.Count);
        }
    }
}
