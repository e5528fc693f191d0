using System.Collections.Generic;
using System.Linq;
using Alrenix.Framework;
using Alrenix.StackJump.Audio;
using Alrenix.StackJump.UI;
using I2.Loc;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public partial class Scene
    {
        // The host that AdsManagerInfo asks for its switches.
        const string SwitchHost = "game.lorvano.example";

        // Setting (--vibration): the build vibrates through the Android bridge.
        public static bool AndroidVibration;

        /// <summary>
        /// Points the switch server's host at a stand-in on this machine answering with the
        /// switches of jsonFile.
        /// </summary>
        public static void StartSwitchServer(string jsonFile)
        {
            WWW.HostMap[SwitchHost] = "127.0.0.1:" + SwitchServer.Start(jsonFile);
        }

        public static void StopSwitchServer()
        {
            // Stops the server, then removes the host's entry so requests no longer go to the
            // local port.
            SwitchServer.Stop();
            WWW.HostMap.Remove(SwitchHost);
        }

        /// <summary>
        /// Pause, back button, audio, vibration, privacy, split tests, localisation and Tapjoy.
        /// </summary>
        partial void BuildOptions()
        {
            GameObject options = Root("Options");
            options.AddComponent<BackButton>();
            options.AddComponent<TapjoyUnityInit>();
            options.AddComponent<AndroidHapticFeedbackManager>();
            // The delete-saves button on the main menu calls MainMenu.DeleteSaves.
            ButtonTo(MainMenu.gameObject, "DeleteSavesButton", MainMenu.DeleteSaves);

            // Must come before BuildPause, which captures the volumizer in its pause and resume
            // listeners.
            AudioVolumizer volumizer = BuildAudio(options);
            BuildPause(volumizer);
            BuildVibration();
            // Created with no action. The privacy listener is added afterwards, once
            // MainMenuPrivacyButton is on the same object.
            Button privacy = ButtonTo(MainMenu.gameObject, "PrivacyButton", null);
            Label(privacy.gameObject, "PrivacyLabel", "Privacy");
            privacy.onClick.AddListener(privacy.gameObject.AddComponent<MainMenuPrivacyButton>().OpenPrivacySettings);
            BuildSplitTests(options);
            BuildLocalisation();
        }

        /// <summary>
        /// The pause button shows during a run; the panel over it resumes, back restoring the
        /// music.
        /// </summary>
        void BuildPause(AudioVolumizer volumizer)
        {
            PauseMenu menu = Child(Canvas, "PauseMenu").AddComponent<PauseMenu>();
            GameObject panel = Child(menu.gameObject, "PausePanel");
            menu.content = panel.transform;
            Label(panel, "PauseTitle", "PAUSED");
            Button pause = ButtonTo(Canvas, "PauseButton", menu.OpenMenu);
            Label(pause.gameObject, "PauseLabel", "II");
            pause.gameObject.AddComponent<PauseButton>();
            menu.closeButton = ButtonTo(panel, "ResumeButton", menu.CloseMenu);
            // The open panel covers the pause button.
            pause.onClick.AddListener(() => pause.gameObject.SetActive(false));
            // Pausing lowers the Music volume, and resuming raises it through IncreaseVolume.
            pause.onClick.AddListener(() => volumizer.SetVolumeLow("Music"));
            menu.closeButton.onClick.AddListener(() => pause.gameObject.SetActive(true));
            menu.closeButton.onClick.AddListener(() => volumizer.IncreaseVolume("Music"));
            // Both buttons play the buttonClick sound, in addition to their other listeners.
            foreach (Button button in new Button[] { pause, menu.closeButton })
            {
                AudioPlayTrigger click = button.gameObject.AddComponent<AudioPlayTrigger>();
                click.audioID = "buttonClick";
                button.onClick.AddListener(click.PlaySound);
            }
            // The panel and the pause button both start hidden.
            panel.SetActive(false);
            pause.gameObject.SetActive(false);
            // Append builds a new array with the pause button at the end, and the result replaces
            // enableOnClose. Closing the main menu then enables the pause button.
            MainMenu.enableOnClose = MainMenu.enableOnClose.Append(pause.gameObject).ToArray();
        }

        /// <summary>
        /// The main menu's mute toggle, the music and sound groups' toggles on a mixer, and the
        /// custom controller with its own sources and mixer.
        /// </summary>
        AudioVolumizer BuildAudio(GameObject options)
        {
            GameObject audio = Child(options, "Audio");
            AudioVolumizer volumizer = audio.AddComponent<AudioVolumizer>();
            Toggle toggle = MainMenu.audioToggle;
            // The "on" label is the toggle's graphic and starts hidden. MainMenuAudioButton also
            // gets its transform as the checkmark.
            Text checkmark = Label(toggle.gameObject, "AudioCheckmark", "on");
            checkmark.gameObject.SetActive(false);
            toggle.graphic = checkmark;
            MainMenuAudioButton button = toggle.gameObject.AddComponent<MainMenuAudioButton>();
            button.checkmark = checkmark.transform;
            // A change of the toggle runs, in order: the volumizer's mute, the button's own
            // handler, then a toggle sound.
            toggle.onValueChanged.AddListener(volumizer.MuteAudio);
            toggle.onValueChanged.AddListener(button.OnToggle);
            toggle.onValueChanged.AddListener(toggle.gameObject.AddComponent<AudioToggleTrigger>().PlaySound);

            audio.AddComponent<AudioMixerGroupSettingsManager>();
            AudioMixer mixer = new AudioMixer();
            mixer.name = "Mixer";
            foreach (string name in new string[] { "Music", "Sound" })
            {
                // Sets MusicVolume, then SoundVolume, to 0 on the shared mixer before each group
                // is built.
                mixer.SetFloat(name + "Volume", 0);
                AudioMixerGroupSettings settings = Child(audio, name + "Group").AddComponent<AudioMixerGroupSettings>();
                settings.mixerGroup = new AudioMixerGroup(mixer, name);
                Toggle groupToggle = Child(MainMenu.gameObject, name + "Toggle").AddComponent<Toggle>();
                // Each group toggle starts on and forwards every change to its group's
                // ValueChanged, then plays a toggle sound.
                groupToggle.isOn = true;
                groupToggle.onValueChanged.AddListener(settings.ValueChanged);
                groupToggle.onValueChanged.AddListener(groupToggle.gameObject.AddComponent<AudioToggleTrigger>().PlaySound);
            }

            GameObject customObject = Root("AudioControllerCustom");
            AudioControllerCustom custom = customObject.AddComponent<AudioControllerCustom>();
            // Source 0 plays music and sources 1 to 5 play effects. All six sit on the custom
            // controller's own object.
            AudioSource[] sources = new AudioSource[6];
            for (int i = 0; i < sources.Length; i++)
                sources[i] = customObject.AddComponent<AudioSource>();
            custom.musicSource = sources[0];
            custom.sfxSource1 = sources[1];
            custom.sfxSource2 = sources[2];
            custom.sfxSource3 = sources[3];
            custom.sfxSource4 = sources[4];
            custom.sfxSource5 = sources[5];
            custom.musicSource.clip = Clip("Music", 30);
            custom.characterLand1 = Clip("Land1", 0.3f);
            custom.characterLand2 = Clip("Land2", 0.3f);
            custom.characterDeath = Clip("Death", 1);
            custom.characterJump = Clip("Jump", 0.3f);
            custom.scoreIndicatorAveragePrevious = Clip("IndicatorAverage", 1);
            custom.scoreIndicatorHighscore = Clip("IndicatorHighscore", 1);
            custom.scoreIndicatorTodaysBest = Clip("IndicatorTodaysBest", 1);
            custom.perfectJump = Clip("Perfect", 0.5f);
            custom.currencyGet = Clip("Coin", 0.5f);
            custom.mixer = new AudioMixer();
            custom.mixer.name = "CustomMixer";
            // A Music group is created on the custom mixer without keeping a reference. Its
            // MusicVolume is then set to 0.
            new AudioMixerGroup(custom.mixer, "Music");
            custom.mixer.SetFloat("MusicVolume", 0);
            return volumizer;
        }

        static AudioClip Clip(string name, float seconds)
        {
            // Mono, 44,100 samples a second, not streamed. The length is seconds times 44,100,
            // truncated: 0.3 seconds gives 13,230 samples, and 30 seconds gives 1,323,000.
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        /// <summary>
        /// The vibration button is a toggle whose checkmark shows while vibration is on.
        /// </summary>
        void BuildVibration()
        {
            VibrationManager vibration = Systems.GetComponent<VibrationManager>();
            // Follows the --vibration setting.
            vibration.useAndroidVibrationForTesting = AndroidVibration;
            // The toggle is added to the manager's vibration button and stored back on the
            // manager.
            Toggle toggle = vibration.vibrationToggle = vibration.vibrationButton.AddComponent<Toggle>();
            toggle.isOn = true;
            toggle.graphic = Label(vibration.vibrationButton, "VibrationCheckmark", "on");
            // The new value is ignored, and each change just calls ToggleActive. The toggle and
            // the manager stay in step only as long as both start on.
            toggle.onValueChanged.AddListener(on => vibration.ToggleActive());
        }

        /// <summary>
        /// MenuColor puts players in a group by their saved choice, StartHint forces its second
        /// group, and a finished test runs its final event; each group shows its object.
        /// </summary>
        void BuildSplitTests(GameObject options)
        {
            SplitTestSettings settings = ScriptableObject.CreateInstance<SplitTestSettings>();
            settings.name = "SplitTestSettings";
            settings.splitTests.Add(new SplitTestSettings.SplitTest { name = "MenuColor", options = new List<string> { "Grey", "Red", "Blue" } });
            // setGroup is 2 here, while MenuColor leaves it unset.
            settings.splitTests.Add(new SplitTestSettings.SplitTest { name = "StartHint", options = new List<string> { "NoHint", "Hint", "BigHint" }, setGroup = 2 });
            settings.finishedSplitTests.Add(new SplitTestSettings.SplitTest { name = "Logo", options = new List<string> { "OldLogo", "NewLogo" } });
            // The settings go to a SplitTestManager on the options root.
            options.AddComponent<SplitTestManager>().settings = settings;

            GameObject groups = Child(MainMenu.gameObject, "SplitTests");
            // The finished test gets no group events. Its only action is the final event, which
            // shows LogoNewLogo.
            SplitTestComponent finished = SplitTest(groups, settings, "Finished", new string[0]);
            finished.finalEvent = new UnityEvent();
            finished.finalEvent.AddListener(Group(groups, "LogoNewLogo", "NewLogo"));
            // The event names equal the test's options, so each option has a matching event and a
            // shown object.
            SplitTest(groups, settings, "MenuColor", settings.splitTests[0].options);
            SplitTest(groups, settings, "StartHint", settings.splitTests[1].options);
        }

        static SplitTestComponent SplitTest(GameObject groups, SplitTestSettings settings, string testName, IEnumerable<string> eventNames)
        {
            // Every test component is added to the same groups object. Each invokes on start.
            SplitTestComponent test = groups.AddComponent<SplitTestComponent>();
            test.settings = settings;
            test.testName = testName;
            test.invokeOnStart = true;
            foreach (string group in eventNames)
            {
                UnityEvent show = new UnityEvent();
                show.AddListener(Group(groups, testName + group, group));
                // eventNames and events are filled in step, so index k of one belongs to index k
                // of the other.
                test.eventNames.Add(group);
                test.events.Add(show);
            }
            return test;
        }

        // The object a group shows; the call shows it.
        static UnityAction Group(GameObject groups, string name, string group)
        {
            // For test MenuColor and group Red, this makes a hidden label named MenuColorRed with
            // the text Red. The returned action activates it.
            GameObject go = Label(groups, name, group).gameObject;
            go.SetActive(false);
            return () => go.SetActive(true);
        }

        /// <summary>
        /// Lang's words on the title, the characters button and the level-complete caption, a coin
        /// count put into its translation, and the I2 terms the labels use.
        /// </summary>
        void BuildLocalisation()
        {
            GameObject menu = MainMenu.gameObject;
            // SetField assigns the private field tile of TCN to the new GameTitle label.
            SetField(menu.AddComponent<TCN>(), "tile", Label(menu, "GameTitle"));
            GameObject characters = menu.transform.Find("CharactersButton").gameObject;
            BtnCN button = characters.AddComponent<BtnCN>();
            // BtnCN's charTxt and temTxt fields get the characters and themes labels on the
            // characters button.
            SetField(button, "charTxt", Label(characters, "CharactersLabel"));
            SetField(button, "temTxt", Label(characters, "ThemesLabel"));
            Text caption = Label(menu, "LevelCompleteText");
            // The caption's ScoreIndicatorText is pointed at the same Text it sits on.
            caption.gameObject.AddComponent<ScoreIndicatorText>().t = caption;

            GameObject coins = Label(menu, "CoinsText").gameObject;
            // The term's {COINS} is replaced through CallBackReplace with the value from a
            // callback on the TotalCurrency stat.
            coins.AddComponent<Localize>().Term = "Coins Total";
            LocalizationCallbackBase total = coins.AddComponent<LocalizationCallbackBase>();
            total.statName = "TotalCurrency";
            coins.AddComponent<CallBackReplace>().callbackList = new CallBackReplace.ParameterReplace[] {
                new CallBackReplace.ParameterReplace { parameter = "{COINS}", replaceWith = total }
            };

            Dictionary<string, string> terms = LocalizationManager.Terms;
            // The term's text keeps the {COINS} placeholder that CallBackReplace fills in.
            terms["Coins Total"] = "You have {COINS} coins";
            foreach (var character in Characters.Characters)
                terms[character.DescriptionTermData] = character.UnlockRequirement ? "Reach a score of " + character.Value : "Buy " + character.Name + " with coins";
        }
    }
}
