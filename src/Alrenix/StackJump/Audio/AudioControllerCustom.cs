/*
 * Plays the game's music and sound effects through one music source and five effect sources. Each
 * family of effects owns one source: score indicators use the first, death and jump the second,
 * landings the third, perfect jumps the fourth and coins the fifth. The first instance to start
 * keeps itself across scene loads in the static field and destroys later copies. Update restarts
 * the music source whenever it ends or stops, and one saved flag restores the mute state at
 * startup.
 */
using UnityEngine;
using UnityEngine.Audio;
using Alrenix.StackJump.Gameplay;

namespace Alrenix.StackJump.Audio
{
    /// <summary>
    /// Audio Controller - master class to control all audio in game, sets up the audio sources and adds to DontDestroyOnLoad for persistant
    /// audio throughout the game.
    /// </summary>
    public class AudioControllerCustom : MonoBehaviour
    {
        public AudioSource musicSource;
        public AudioSource sfxSource1;
        public AudioSource sfxSource2;
        public AudioSource sfxSource3;
        public AudioSource sfxSource4;
        public AudioSource sfxSource5;
        public AudioMixer mixer;

        private AudioMixerGroup musicGroup;

        [Header("SFX - Player")]
        public AudioClip characterLand1;
        public AudioClip characterLand2;
        public float CharacterLandSound2Chance = 0.25f;
        public float CharacterLandPitchMin = 0.8f;
        public float CharacterLandPitchMax = 1f;
        public float CharacterLandVolumeMin = 0.8f;
        public float CharacterLandVolumeMax = 1f;
        public AudioClip characterDeath;
        public AudioClip characterJump;
        public float CharacterJumpPitchMin = 0.8f;
        public float CharacterJumpPitchMax = 1f;
        public float CharacterJumpVolumeMin = 0.8f;
        public float CharacterJumpVolumeMax = 1f;
        private int lastLanding = -1;

        [Header("SFX - ScoreIndicator")]
        public AudioClip scoreIndicatorAveragePrevious;
        public AudioClip scoreIndicatorHighscore;
        public AudioClip scoreIndicatorTodaysBest;

        [Header("SFX - General")]
        public AudioClip perfectJump;
        public float randomPitchMin = 0.9f;
        public float randomPitchMax = 1.1f;

        [Header("SFX - Perfect Jump")]
        public float perfectPitchIncrease = 0.05f;
        public float perfectPitchMax = 2.0f;

        [Header("SFX - Currency")]
        public AudioClip currencyGet;

        /// <summary>
        /// Holds the surviving instance. It is set only in Start, so it is null before the first
        /// Start runs.
        /// </summary>
        public static AudioControllerCustom _;
        private float maxLevel;

        public float lowMusicLevel = -40;
        public float musicTransitionTime = 1;
        public float lavaTransitionTime = 0.5f;

        private static string musicMutedSaveKey = "musicMutedSaveKey";
        private static string sfxMutedSaveKey = "sfxMutedSaveKey";
        public bool musicMuted;
        public bool sfxMuted;

        void Start()
        {
            // The mixer's current music level is stored in maxLevel before the music drops to
            // lowMusicLevel. This runs even on a copy that is then destroyed.
            musicGroup = mixer.FindMatchingGroups("Music")[0];
            mixer.GetFloat("MusicVolume", out maxLevel);
            mixer.SetFloat("MusicVolume", lowMusicLevel);

            // A second controller removes its own object at once, so only the first one persists.
            if (_ != null)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                _ = this;
                LoadData();
                DontDestroyOnLoad(gameObject);
            }
        }

        void LoadData()
        {
            // The saved flag defaults to enabled. A stored 0 mutes both music and effects.
            if (PlayerPrefs.GetInt("audioEnabled", 1) == 0)
            {
                musicMuted = true;
                MuteMusic(musicMuted);

                sfxMuted = true;
                MuteSFX(sfxMuted);
            }

        }

        void OnDestroy()
        {
            Save();
        }

        void Save()
        {
        }



        void Loop()
        {
            // Looping restarts from 1.084 s rather than from the start of the clip.
            musicSource.time = 1.084f;
            musicSource.Play();
        }

        void Update()
        {
            if (musicSource.clip)
            {
                // This also fires whenever the source is not playing for any reason, so stopping
                // or pausing the music source directly is undone on the next frame.
                if (musicSource.time >= musicSource.clip.length || !musicSource.isPlaying)
                {
                    Loop();
                }
            }

        }

        public void StartGame()
        {
        }

        public void EndGame()
        {
        }

        public void MuteMusic(bool mute)
        {
            musicMuted = mute;
            musicSource.mute = mute;
        }

        public void MuteSFX(bool mute)
        {
            sfxMuted = mute;
            sfxSource1.mute = mute;
            sfxSource2.mute = mute;
            sfxSource3.mute = mute;
            sfxSource4.mute = mute;
            sfxSource5.mute = mute;

            // Only MuteSFX writes the saved flag, and it records the effects state. LoadData then
            // applies that single flag to the music as well.
            PlayerPrefs.SetInt("audioEnabled", (!sfxMuted) ? 1 : 0);
        }

        public bool MusicIsMute() {
            return musicMuted;
        }

        public bool SFXIsMute() {
            return sfxMuted;
        }

        void PlayClipGroup1(AudioClip clip)
        {
            sfxSource1.clip = clip;
            sfxSource1.Play();
        }

        void PlayClipGroup2(AudioClip clip)
        {
            sfxSource2.clip = clip;
            sfxSource2.Play();
        }

        void PlayClipGroup3(AudioClip clip)
        {
            sfxSource3.clip = clip;
            sfxSource3.Play();
        }

        void PlayClipGroup4(AudioClip clip)
        {
            sfxSource4.clip = clip;
            sfxSource4.Play();
        }

        void PlayClipGroup5(AudioClip clip)
        {
            sfxSource5.clip = clip;
            sfxSource5.Play();
        }

        System.Collections.IEnumerator SlideVolume(float from, float to)
        {
            var transitionTimer = 0f;

            // The level moves linearly in mixer units: going from -40 to 0 over 1 s, it reads -30
            // after 0.25 s. The last frame can push the factor past 1, so the final SetFloat pins
            // the exact target.
            while (transitionTimer < musicTransitionTime)
            {
                transitionTimer += Time.deltaTime;
                mixer.SetFloat("MusicVolume", from + (to - from) * (transitionTimer / musicTransitionTime));
                yield return null;
            }

            mixer.SetFloat("MusicVolume", to);
        }

        public void SoundMenu()
        {
        }

        public void SoundLand()
        {
            sfxSource3.volume = Random.Range(CharacterLandVolumeMin, CharacterLandVolumeMax);
            sfxSource3.pitch = Random.Range(CharacterLandPitchMin, CharacterLandPitchMax);

            // A uniform draw at or below CharacterLandSound2Chance picks the second clip. At 0.25
            // that is about one landing in four.
            if (Random.Range(0.0f, 1.0f) <= CharacterLandSound2Chance)
            {
                PlayClipGroup3(characterLand2);
            }
            else
            {
                PlayClipGroup3(characterLand1);
            }

        }

        public void SoundDeath()
        {
            // Death and jump share the second source, so each call restarts it and cuts off
            // whichever of the two was playing. The fixed volume and pitch undo the jump's random
            // values.
            sfxSource2.volume = 1;
            sfxSource2.pitch = 1;
            PlayClipGroup2(characterDeath);
        }

        public void SoundJump()
        {
            sfxSource2.pitch = Random.Range(CharacterJumpPitchMin, CharacterJumpPitchMax);
            sfxSource2.volume = Random.Range(CharacterJumpVolumeMin, CharacterJumpVolumeMax);
            PlayClipGroup2(characterJump);
        }

        public void SoundIndicator(ScoreIndicator.IndicatorStat si)
        {
            sfxSource1.volume = 1;
            sfxSource1.pitch = 1;

            switch (si)
            {
                case ScoreIndicator.IndicatorStat.AverageScore:
                    {
                        PlayClipGroup1(scoreIndicatorAveragePrevious);
                        break;
                    }
                case ScoreIndicator.IndicatorStat.Highscore:
                // High score and any unlisted stat share one clip. Average score and previous
                // score share another.
                default:
                    {
                        PlayClipGroup1(scoreIndicatorHighscore);
                        break;
                    }
                case ScoreIndicator.IndicatorStat.PreviousScore:
                    {
                        PlayClipGroup1(scoreIndicatorAveragePrevious);
                        break;
                    }
                case ScoreIndicator.IndicatorStat.TodaysBest:
                    {
                        PlayClipGroup1(scoreIndicatorTodaysBest);
                        break;
                    }
            }
        }

        public void SoundPerfect()
        {
            sfxSource4.volume = 1;
            // Pitch rises with the running perfect-jump total: a total of 2 gives 1.0, 6 gives
            // 1.2, and 22 or more hits the 2.0 cap. A total of 1 gives 0.95.
            sfxSource4.pitch = Mathf.Min(perfectPitchMax, 1 + perfectPitchIncrease * (Player.Instance.PerfectJumpTotal - 2));
            PlayClipGroup4(perfectJump);
        }

        public void SoundCoin()
        {
            sfxSource5.volume = 1;
            sfxSource5.pitch = 1;
            PlayClipGroup5(currencyGet);
        }
    }
}
