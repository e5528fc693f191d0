using System.IO;
using System.Linq;
using Alrenix.Framework;
using Alrenix.Framework.Events;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using Example;
using TapjoyUnity.Internal;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        // Frames played after the back button, which also quits the game (as AdsManagerInfo does).
        static void Steps(int frames)
        {
            for (int i = 0; i < frames; i++)
                Engine.Step();
        }

        [Fact]
        public void PauseFreezesTheRunAndResumeOrBackRestoresItsSpeed()
        {
            Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "tap");
            Play.Jump(host, 0.7f);
            Play.Jump(host, 0.7f);
            // Speed and the blocks' angles are recorded mid-run, as the reference the pause must
            // keep and resume must restore.
            float speed = Time.timeScale;
            Transform tower = ChunksManager.instance.chunksContainer;
            float[] angles = tower.Cast<Transform>().Select(t => t.localEulerAngles.y).ToArray();

            Assert.Contains("PauseTitle: PAUSED", Play.Run(host, "click PauseButton", "wait 3", "show"));
            // After three seconds paused, the time scale is 0 and no block has turned.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(angles, tower.Cast<Transform>().Select(t => t.localEulerAngles.y).ToArray());
            Play.Run(host, "click ResumeButton");
            Assert.Equal(speed, Time.timeScale);

            // The back key while paused also restores the speed and hides the pause content. It
            // also quits the game, as host.Quit shows.
            Play.Run(host, "click PauseButton", "key Escape");
            Assert.Equal(speed, Time.timeScale);
            Assert.False(PauseMenu.instance.content.gameObject.activeSelf);
            Assert.True(host.Quit);
        }

        [Fact]
        public void BackClosesOnlyTheHighestPriorityPopup()
        {
            Host host = Play.Start(Play.NewDataDir());
            // Clicking a locked character's star opens the popup with its unlock requirement.
            string shown = Play.Run(host, "wait 1", "click CharactersButton", "wait 1", "click Star", "wait 0.5", "show");
            Assert.Contains("Requirement: Reach a score of 25", shown);

            Play.Run(host, "key Escape");
            // The 30 frames give the closing popup time to finish. Only the popup closes: the
            // character menu stays open and the main menu does not come back.
            Steps(30);
            Assert.False(ChallengePopup.instance.holder.gameObject.activeSelf);
            Assert.True(CharacterMenu.instance.IsOpen());
            Assert.False(MainMenu.instance.isOpen);
            Assert.True(host.Quit);
        }

        [Fact]
        public void MuteAndMixerGroupsAreSavedAndReachTheAudioDevice()
        {
            string data = Play.NewDataDir();
            Host host = Play.Start(data);
            Assert.Contains("AudioCheckmark: on", Play.Run(host, "show"));
            // Switching sound off removes the checkmark and mutes the game; the ToggleOff sound is
            // still logged.
            Assert.DoesNotContain("AudioCheckmark", Play.Run(host, "toggle AudioToggle off", "show"));
            Assert.True(AudioController.Muted);
            Assert.Contains("play ToggleOff", AudioController.Log);

            // A quarter of a second after the music is switched off, its volume is part way from 0
            // to -80.
            Play.Run(host, "toggle MusicToggle off", "wait 0.25");
            AudioMixerGroupSettings music = AudioMixerGroupSettingsManager.Instance.GetMixerGroupSettings("Music");
            music.mixerGroup.audioMixer.GetFloat("MusicVolume", out float fading);
            Assert.InRange(fading, -79, -1);
            // The sound group's toggles leave the music's fade running.
            Play.Run(host, "toggle SoundToggle off", "toggle SoundToggle on", "wait 0.75");
            music.mixerGroup.audioMixer.GetFloat("MusicVolume", out float off);
            music.mixerGroup.audioMixer.GetFloat("SoundVolume", out float sound);
            // One second in total after switching off, the music sits at -80 while the sound group
            // is back at 0.
            Assert.Equal((-80f, 0f), (off, sound));

            // A restart on the same data reads mute, the toggle state, the music group's setting
            // and both mixer volumes back from the save.
            host = Play.Start(data);
            Assert.True(AudioController.Muted);
            Assert.False(MainMenu.instance.audioToggle.isOn);
            music = AudioMixerGroupSettingsManager.Instance.GetMixerGroupSettings("Music");
            Assert.False(music.isOn);
            music.mixerGroup.audioMixer.GetFloat("MusicVolume", out off);
            music.mixerGroup.audioMixer.GetFloat("SoundVolume", out sound);
            Assert.Equal((-80f, 0f), (off, sound));
            Assert.Contains("AudioCheckmark: on", Play.Run(host, "toggle AudioToggle on", "show"));
            Assert.False(AudioController.Muted);
        }

        [Fact]
        public void VibrationReachesTheBridgeOnlyWhenEnabled()
        {
            // The flag has to be set before Play.Start so that the new scene vibrates through the
            // Android bridge.
            Scene.AndroidVibration = true;
            try
            {
                Host host = Play.Start(Play.NewDataDir());
                Play.Run(host, "wait 1", "tap");
                Play.Jump(host, 0.7f);
                // A plain landing sends exactly one haptic call, with the argument 1.
                Assert.Equal(1, AndroidBridge.HapticFeedbacks);
                Assert.Contains("mUnityPlayer.performHapticFeedback(1)", AndroidBridge.Calls);
                Play.Run(host, "toggle VibrationButton off");
                Play.Jump(host, 0.7f);
                Assert.Equal(1, AndroidBridge.HapticFeedbacks);
                // Switching vibration back on sends one haptic call by itself, with no landing.
                Play.Run(host, "toggle VibrationButton on");
                Assert.Equal(2, AndroidBridge.HapticFeedbacks);
            }
            finally
            {
                Scene.AndroidVibration = false;
            }

            Host silent = Play.Start(Play.NewDataDir());
            // Without the flag there is no vibration checkmark and landings send no haptic calls.
            Assert.DoesNotContain("VibrationCheckmark", Play.Run(silent, "wait 1", "show"));
            Play.Run(silent, "tap");
            Play.Jump(silent, 0.7f);
            Assert.Equal(0, AndroidBridge.HapticFeedbacks);
        }

        [Fact]
        public void SwitchAnswerSetsTheFlagsAndTheErrorPathStillSendsTheFirstCommand()
        {
            string file = Path.Combine(Play.NewDataDir(), "switch.json");
            // The answer gives status "1" for the whole reply and for each of its three entries.
            File.WriteAllText(file, "{\"status\":\"1\",\"data\":{\"1002\":{\"status\":\"1\"},\"1011\":{\"status\":\"1\"},\"1014\":{\"status\":\"1\"}}}");
            Scene.StartSwitchServer(file);
            try
            {
                Host host = Play.Start(Play.NewDataDir());
                Play.Run(host, "wait 0.1");
                // At start the game sends exactly one request, with this form body.
                Assert.Equal("gameid=1024&platid=1117&versionnumber=1100", SwitchServer.Posts.Single());
                Assert.True(Const.adShow && Const.permanent_banner && Const.forceToExit && Const.autoVedio);
                // All four Const flags are set, and the first command to Android carries exit "1".
                Assert.Contains("currentActivity.receiveUnityMessage({\"cmd\":\"2\",\"exit\":\"1\"})", AndroidBridge.Calls);
            }
            finally
            {
                Scene.StopSwitchServer();
                // The flags are static, so they are cleared here along with stopping the server.
                Const.adShow = Const.permanent_banner = Const.forceToExit = Const.autoVedio = false;
            }

            // With no server, the flags stay false, yet the first command is still sent, now with
            // exit "0".
            Host offline = Play.Start(Play.NewDataDir());
            Play.Run(offline, "wait 0.1");
            Assert.False(Const.adShow);
            Assert.Contains("currentActivity.receiveUnityMessage({\"cmd\":\"2\",\"exit\":\"0\"})", AndroidBridge.Calls);
        }

        [Fact]
        public void RewardedVideoCallbackRunsOnce()
        {
            Host host = Play.Start(Play.NewDataDir());
            int revived = 0;
            GameEventManager.Instance.Subscribe("OnReviveAccepted", (sender, args) => revived++);
            Play.Run(host, "wait 1", "tap");
            Play.Jump(host, 0.2f);
            Play.Run(host, "wait 2", "click ReviveVideoButton", "wait 0.5");
            // The video button sends command 6; half a second later the revive has been accepted
            // once.
            Assert.Contains("currentActivity.receiveUnityMessage({\"cmd\":\"6\"})", AndroidBridge.Calls);
            Assert.Equal(1, revived);

            // The Java side sends the result again.
            AndroidBridge.Listener.Invoke("sendToUnity", new object[] { AndroidBridge.Sent.Last() });
            // Replaying the last message sent must not revive a second time.
            Assert.Equal(1, revived);
        }

        [Fact]
        public void PrivacyButtonFollowsTheGdprAnswer()
        {
            Host host = Play.Start(Play.NewDataDir());
            Assert.DoesNotContain("PrivacyLabel", Play.Run(host, "wait 1", "show"));
            VoodooSauce.GdprApplies = true;
            try
            {
                host = Play.Start(Play.NewDataDir());
                Assert.Contains("PrivacyLabel: Privacy", Play.Run(host, "wait 1", "show"));
                Play.Run(host, "click PrivacyButton", "tap");
                // In order of first call: the cross-promo shown by the menu, the settings opened
                // by the button, then the cross-promo hidden after the tap.
                Assert.Equal(new[] { "ShowCrossPromo", "ShowGDPRSettings", "HideCrossPromo" }, VoodooSauce.Calls.Where(c => c != "RequestGdprApplicability").Distinct());
            }
            finally
            {
                VoodooSauce.GdprApplies = false;
            }
        }

        [Fact]
        public void ForcedAndSavedSplitTestGroupsRunTheirEvents()
        {
            string data = Play.NewDataDir();
            // The engine is reset on the data directory before the saved group is written, so the
            // game starts with that group already stored.
            Engine.Reset(data, 1);
            PlayerPrefs.SetString("AB Test MenuColor", "Blue");
            Host host = Play.Start(data);
            string shown = Play.Run(host, "wait 1", "show");
            Assert.Contains("MenuColorBlue: Blue", shown);
            Assert.DoesNotContain("MenuColorGrey", shown);
            // StartHint's group is "Hint" without one being saved here, and the new-logo group's
            // label shows as well.
            Assert.Contains("StartHintHint: Hint", shown);
            Assert.Equal("Hint", SplitTestManager.Instance.GetPlayerTestGroup("StartHint"));
            Assert.Contains("LogoNewLogo: NewLogo", shown);
            Play.Run(host, "tap");
            // Starting a game by tapping counts one game.
            Assert.Equal(1, PlayerPrefs.GetInt("VoodooSauce_GameCount"));

            // A saved group the settings no longer have gets the control group.
            PlayerPrefs.SetString("AB Test MenuColor", "Purple");
            host = Play.Start(data);
            Assert.Contains("MenuColorGrey: Grey", Play.Run(host, "wait 1", "show"));
            // The second start on the same data counts a second app launch.
            Assert.Equal(2, PlayerPrefs.GetInt("VoodooSauce_AppLaunchCount"));
        }

        [Fact]
        public void LangGivesEachLanguagesWordAndI2TermsFillTheLabels()
        {
            Host host = Play.Start(Play.NewDataDir());
            string shown = Play.Run(host, "wait 1", "show");
            // These labels come from the Chinese terms; the coins text is built from the count, 0
            // on a new save.
            Assert.Contains("GameTitle: 我不叫猪头三", shown);
            Assert.Contains("CharactersLabel: 人物", shown);
            Assert.Contains("ThemesLabel: 主题", shown);
            Assert.Contains("LevelCompleteText: 关卡完成!", shown);
            Assert.Contains("CoinsText: You have 0 coins", shown);
            // A key with no entry gives this fixed text and does not throw.
            Assert.Equal("404Nofund", Lang.Instance().getWord("NO SUCH WORD"));
        }

        [Fact]
        public void TapjoyHooksAreRegisteredOnce()
        {
            // The event list carries over from earlier hosts, so only the growth is checked: two
            // starts add two "loaded" events.
            int loaded = UnityDependency.Events.Count(e => e.StartsWith("loaded"));
            Play.Start(Play.NewDataDir());
            Play.Start(Play.NewDataDir());
            // Over the two starts the Android binding is installed once and the dependency count
            // is 4.
            Assert.Equal(1, ApiBindingAndroid.InstallCount);
            Assert.Equal(4, UnityDependency.RegisteredCount);
            Assert.Equal(loaded + 2, UnityDependency.Events.Count(e => e.StartsWith("loaded")));
            Assert.Equal("Main", UnityDependency.GetActiveScene().name);
        }
    }
}
