using System.Collections.Generic;
using Assets.Game.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.GameIntegration.Access
{
    /// <summary>
    /// The game's sounds. One object "AudioAccess" carries a source for one-shot sounds and one
    /// looping source per looped SoundType (the music Fon, ChestLoop, the QuestPointsUp tick).
    /// The sources are created on first use, so a sound asked for before Init still plays.
    /// Clips are loaded from Resources "Sounds/" + the SoundType name.
    /// </summary>
    public static class AudioAccess
    {
        private const string SoundVolumeKey = "SoundVolume";
        private const string MusicVolumeKey = "MusicVolume";

        private static AudioSource _soundSource;
        private static readonly Dictionary<SoundType, AudioSource> _loopSources = new Dictionary<SoundType, AudioSource>();
        private static readonly Dictionary<SoundType, AudioClip> _clips = new Dictionary<SoundType, AudioClip>();

        /// <summary>
        /// Share of the sound volume the QuestPointsUp tick plays at, as last asked by
        /// PlayQuestPointsStart.
        /// </summary>
        private static float _questPointsVolume = 1;

        /// <summary>
        /// The settings slider value, 0..1; 1 until the player moves it. Setting it does not save
        /// it or reach the sources: SaveAndRefreshVolumes does.
        /// </summary>
        public static float SoundVolume
        {
            get { return ObscuredPrefs.GetFloat(SoundVolumeKey, 1); }
            set { ObscuredPrefs.SetFloat(SoundVolumeKey, value); }
        }

        public static float MusicVolume
        {
            get { return ObscuredPrefs.GetFloat(MusicVolumeKey, 1); }
            set { ObscuredPrefs.SetFloat(MusicVolumeKey, value); }
        }

        private static AudioSource SoundSource
        {
            get
            {
                if (_soundSource == null)
                {
                    _soundSource = new GameObject("AudioAccess").AddComponent<AudioSource>();
                    _soundSource.volume = SoundVolume;
                }
                return _soundSource;
            }
        }

        /// <summary>
        /// Creates the one-shot and music sources and sets them to the saved volumes.
        /// </summary>
        public static void Init()
        {
            GetLoopSource(SoundType.Fon);
            RefreshVolumes();
        }

        public static void BeginMusic()
        {
            GetLoopSource(SoundType.Fon).Play();
        }

        /// <summary>
        /// isOneShot true layers the sound over whatever is playing. False plays it as the
        /// source's own clip, so it cuts the previous such sound instead of stacking on it: the
        /// callers pass false for sounds that follow one another (star notes, countdown ticks,
        /// each coin counter's sound for the same change).
        /// </summary>
        public static void PlaySound(SoundType type, bool isOneShot = true)
        {
            AudioSource source = SoundSource;
            if (isOneShot)
            {
                source.PlayOneShot(GetClip(type), 1);
            }
            else
            {
                source.clip = GetClip(type);
                source.Play();
            }
        }

        /// <summary>
        /// GlassCrash_01 to GlassCrash_03 are consecutive, so a random offset from the first
        /// picks one.
        /// </summary>
        public static void PlayGlassCrash()
        {
            PlaySound(SoundType.GlassCrash_01 + Random.Range(0, 3));
        }

        /// <summary>
        /// There is one Combo clip; comboIndex has nothing to choose.
        /// </summary>
        public static void PlayCombo(int comboIndex)
        {
            PlaySound(SoundType.Combo);
        }

        public static void BeginPlay(SoundType type)
        {
            GetLoopSource(type).Play();
        }

        public static void EndPlay(SoundType type)
        {
            GetLoopSource(type).Stop();
        }

        /// <summary>
        /// Called on every counting step, so a tick already running is not restarted. volume is
        /// the share of the sound volume: the puzzle bars tick quieter (0.15) than the quest score.
        /// </summary>
        public static void PlayQuestPointsStart(float volume = 1)
        {
            _questPointsVolume = volume;
            AudioSource source = GetLoopSource(SoundType.QuestPointsUp);
            source.volume = GetLoopVolume(SoundType.QuestPointsUp);
            if (!source.isPlaying)
            {
                source.Play();
            }
        }

        public static void PlayQuestPointsEnd()
        {
            EndPlay(SoundType.QuestPointsUp);
        }

        /// <summary>
        /// The quieter of the two volumes; the ads play at it.
        /// </summary>
        public static float GetMinVolume()
        {
            return Mathf.Min(SoundVolume, MusicVolume);
        }

        public static void SaveAndRefreshVolumes()
        {
            ObscuredPrefs.Save();
            RefreshVolumes();
            AdmobAd.RefreshVolume();
        }

        private static void RefreshVolumes()
        {
            SoundSource.volume = SoundVolume;
            foreach (KeyValuePair<SoundType, AudioSource> pair in _loopSources)
            {
                pair.Value.volume = GetLoopVolume(pair.Key);
            }
        }

        private static float GetLoopVolume(SoundType type)
        {
            if (type == SoundType.Fon)
                return MusicVolume;

            if (type == SoundType.QuestPointsUp)
                return SoundVolume * _questPointsVolume;

            return SoundVolume;
        }

        private static AudioSource GetLoopSource(SoundType type)
        {
            AudioSource source;
            if (!_loopSources.TryGetValue(type, out source))
            {
                source = SoundSource.gameObject.AddComponent<AudioSource>();
                source.clip = GetClip(type);
                source.loop = true;
                source.volume = GetLoopVolume(type);
                _loopSources.Add(type, source);
            }
            return source;
        }

        private static AudioClip GetClip(SoundType type)
        {
            AudioClip clip;
            if (!_clips.TryGetValue(type, out clip))
            {
                clip = Resources.Load<AudioClip>("Sounds/" + type);
                _clips.Add(type, clip);
            }
            return clip;
        }
    }
}
