/*
 * Tests framework pieces through whole game runs: the run's end going through events to the menu,
 * priority chains and queued events on GameEventManager, the UI animators, the Switch control, and
 * ArrayHelper with LevelController. Each test builds a fresh host on a new data directory with
 * Play.Start or Play.StartWith, which can seed saved PlayerPrefs values as key pairs. It then
 * drives the game with script commands such as "wait", "tap", "click" and "drag". Results are
 * checked either in the label dump that "show" returns or in component state read directly.
 */
using System.Collections.Generic;
using System.Linq;
using Alrenix.Framework;
using Alrenix.Framework.Events;
using Alrenix.Module.Character;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// A perfect landing's subscriber flashes the popup, which switches itself off. The run's
        /// end through the events: the "OnDeath" subscriber shows the game-over banner,
        /// the end chain's first handler fades it out and only then hands on to the menu, and the
        /// menu's total-score counter counts up from the saved total to the new one with its "+N".
        /// </summary>
        [Fact]
        public void RunEndShowsBannerThenMenuThenCountsTheTotal()
        {
            // A saved total of 100 gives the count-up a known start, so the final label must read
            // 100 plus this run's score.
            Host host = Play.StartWith(Play.NewDataDir(), ("Save_Stat_TotalScore", 100));
            // "tap" starts the run. Of the two landings that follow, the second is the perfect
            // one, which is why the perfect popup's text is still showing.
            Play.Run(host, "wait 1", "tap");
            Play.Jump(host);
            Play.Jump(host);
            Assert.Contains("PerfectText: Perfect!", Play.Run(host, "show"));
            // The score is read before the fatal jump; the "+N" checked later equals it, so the
            // side hit adds nothing.
            int score = ChunksManager.instance.Score;
            // An offset of 0.2 hits a block's side instead of landing, which ends the run and
            // offers the revive.
            Play.Jump(host, 0.2f);
            // Declining the revive ends the game. Right after that, the banner is up, the popup is
            // gone and the menu is not yet open.
            string ended = Play.Run(host, "wait 2", "click ReviveNoButton", "show");
            Assert.DoesNotContain("PerfectText", ended);
            Assert.Contains("GameOverText: Game over", ended);
            Assert.False(MainMenu.instance.isOpen);

            // Half a second later the banner has faded and the menu is open: the menu only opens
            // after the fade.
            string menu = Play.Run(host, "wait 0.5", "show");
            Assert.DoesNotContain("GameOverText", menu);
            Assert.True(MainMenu.instance.isOpen);

            // At 1.3 s into the menu the counter is still counting, so the increase label shows
            // "+score".
            string counting = Play.Run(host, "wait 1.3", "show");
            Assert.Contains("TotalScoreIncrease: +" + score, counting);
            // At 2.8 s the total has reached 100 plus the score and the increase label has gone.
            string counted = Play.Run(host, "wait 1.5", "show");
            Assert.Contains("TotalScore: " + (100 + score), counted);
            Assert.DoesNotContain("TotalScoreIncrease", counted);
        }

        /// <summary>
        /// With the debug event logger on. A channel keeps its subscribers of one kind when the
        /// last of the other kind leaves.
        /// </summary>
        [Fact]
        public void PriorityChainRunsOneHandlerPerCallInOrderAndQueueDeliversInOrder()
        {
            // The flag only matters while the scene is built, so it is on just for Play.Start. The
            // finally block turns it off even if the start throws, so later tests build without
            // the logger.
            Scene.EventLog = true;
            try
            {
                Play.Start(Play.NewDataDir());
            }
            finally
            {
                Scene.EventLog = false;
            }
            GameEventManager events = GameEventManager.Instance;
            List<string> calls = new List<string>();
            // Subscribed out of order, priority 5 before priority 1, to show that the order comes
            // from the number and not from when the handler was added.
            events.SubscribeWithPriority("Chain", (s, a) => calls.Add("b"), 5);
            events.SubscribeWithPriority("Chain", (s, a) => calls.Add("a"), 1);
            // A priority notify runs only the handler with the lowest number, "a", and nothing
            // after it.
            events.NotifyWithPriority("Chain", new GameEventArgs());
            Assert.Equal(new[] { "a" }, calls);
            // Between them, these two calls add only "b", the next handler after "a". Neither runs
            // "a" again or repeats "b".
            events.NotifyCallback("Chain", new GameEventArgs());
            events.NotifyCallback("Chain", new GameEventArgs());
            Assert.Equal(new[] { "a", "b" }, calls);
            System.EventHandler<GameEventArgs> plain = (s, a) => calls.Add("plain");
            // Adding and removing a plain subscriber must leave the priority subscribers in place,
            // so the next priority notify starts again at "a".
            events.Subscribe("Chain", plain);
            events.Unsubscribe("Chain", plain);
            events.NotifyWithPriority("Chain", new GameEventArgs());
            Assert.Equal(new[] { "a", "b", "a" }, calls);

            List<object> got = new List<object>();
            // The plain subscriber records each event's first argument. The priority subscriber
            // added and then removed must not take the plain one with it.
            events.Subscribe("Queue", (s, a) => got.Add(a.GetArg(0)));
            events.SubscribeWithPriority("Queue", plain, 1);
            events.UnsubscribeWithPriority("Queue", plain);
            for (int i = 1; i <= 3; i++)
                events.Enqueue("Queue", new GameEventArgs(i));
            // Taking from the front delivers 1; taking from the back then delivers 3.
            events.DequeueFirst("Queue");
            Assert.Equal(new object[] { 1 }, got);
            events.DequeueLast("Queue");
            Assert.Equal(new object[] { 1, 3 }, got);
            Assert.Null(events.PeekFirst("Queue"));
            Assert.Null(events.PeekLast("Queue"));
            Assert.True(events.DequeueFirst("Queue") && events.DequeueLast("Queue"));
            events.Enqueue("Queue", new GameEventArgs(4));
            events.Enqueue("Queue", new GameEventArgs(5));
            // DequeueAll delivers both new events in the order they were queued, 4 then 5.
            events.DequeueAll("Queue");
            Assert.Equal(new object[] { 1, 3, 4, 5 }, got);
        }

        /// <summary>
        /// The banner pops in (scale and fade over 0.3 s); the total-score panel's slide moves it
        /// over 0.25 s, raises OnFinished, and played backwards ends where it started.
        /// </summary>
        [Fact]
        public void AnimatorsMoveScaleAndFadeOverTheirDuration()
        {
            Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1");
            // Found by name under the canvas; it is inactive until SetActive below starts its
            // activator.
            GameObject banner = host.Scene.Canvas.transform.Find("GameOverBanner").gameObject;
            AlrenixAnimationActivator popIn = banner.GetComponent<AlrenixAnimationActivator>();
            int popped = 0;
            popIn.OnFinished.AddListener(() => popped++);
            banner.SetActive(true);
            Text text = banner.GetComponentInChildren<Text>();
            // At 0.15 s, half of the 0.3 s pop-in, both the scale and the text alpha are part way
            // to 1.
            Play.Run(host, "wait 0.15");
            Assert.InRange(banner.transform.localScale.x, 0.6f, 0.9f);
            Assert.InRange(text.color.a, 0.2f, 0.8f);
            Play.Run(host, "wait 0.3");
            Assert.Equal(1f, banner.transform.localScale.x, 3);
            Assert.Equal(1f, text.color.a, 3);
            // Each of its two animations raises its OnFinished, also when played again.
            Assert.Equal(2, popped);
            // Replaying raises OnFinished once more for each of the two animations, taking the
            // count from 2 to 4.
            popIn.DoAnimate();
            Play.Run(host, "wait 0.45");
            Assert.Equal(4, popped);

            GameObject panel = host.Scene.Canvas.transform.Find("TotalScorePanel").gameObject;
            // The panel carries several animators; the one whose animationId is "show" does the
            // slide.
            AlrenixAnimator show = panel.GetComponents<AlrenixAnimator>().First(a => a.animationId == "show");
            int finished = 0;
            show.animationWrapper.OnFinished.AddListener(() => finished++);
            show.DoAnimate();
            Play.Run(host, "wait 0.12");
            // At 0.12 s of 0.25 s the panel sits between its start at y = -200 and zero, and
            // OnFinished has not been raised yet.
            Assert.InRange(panel.transform.position.y, -150f, -50f);
            Assert.Equal(0, finished);
            Play.Run(host, "wait 0.2");
            Assert.Equal(Vector3.zero, panel.transform.position);
            Assert.Equal(1, finished);
            // Played backwards, the slide returns the panel to (0, -200, 0) and raises OnFinished
            // a second time.
            show.DoAnimateBackwards();
            Play.Run(host, "wait 0.3");
            Assert.Equal(new Vector3(0, -200, 0), panel.transform.position);
            Assert.Equal(2, finished);
        }

        [Fact]
        public void SwitchColourFollowsATap()
        {
            Host host = Play.Start(Play.NewDataDir());
            // A swipe first: the tap after it still counts.
            Play.Run(host, "wait 1", "click CharacterSelectButton", "wait 1", "drag RandomSwitch -50", "wait 0.5");
            Switch random = CharacterSelect.instance.SelectRandomCharacterSwitch;
            // Drags shorter than the swipe distance leave the switch off; a swipe right turns it on.
            Play.Run(host, "drag RandomSwitch 5", "drag RandomSwitch -5");
            Assert.False(random.isOn);
            Play.Run(host, "drag RandomSwitch 50", "wait 0.5");
            Assert.True(random.isOn);
            // Worked case, since "was" is true here: clicking turns the switch off and shows
            // PanelColor[1]; clicking again turns it on and shows PanelColor[0]. The 0.3 s waits
            // let the colour settle.
            bool was = random.isOn;
            Play.Run(host, "click RandomSwitch", "wait 0.3");
            Assert.Equal(!was, random.isOn);
            Assert.Equal(random.PanelColor[was ? 1 : 0], random.graphic.color);
            Play.Run(host, "click RandomSwitch", "wait 0.3");
            Assert.Equal(random.PanelColor[was ? 0 : 1], random.graphic.color);
        }

        [Fact]
        public void ArrayHelperAndLevelControllerFillAndEmpty()
        {
            Host host = Play.Start(Play.NewDataDir());
            int[] numbers = { 1, 2 };
            // Passed by ref, so the variable receives a new array one element longer, with 3 at
            // the end.
            ArrayHelper.AddArrayElement(ref numbers, 3);
            Assert.Equal(new[] { 1, 2, 3 }, numbers);
            ArrayHelper.DeleteArrayElement(ref numbers, 0);
            Assert.Equal(new[] { 2, 3 }, numbers);
            // An index past the end leaves the array unchanged and throws nothing.
            ArrayHelper.DeleteArrayElement(ref numbers, 5);
            Assert.Equal(new[] { 2, 3 }, numbers);

            LevelController levels = host.Scene.LevelController;
            // Three platforms are built one unit apart, at heights 0, 1 and 2, and each carries a
            // Platform component.
            levels.StartRun(3);
            Assert.Equal(new float[] { 0, 1, 2 }, levels.container.Cast<Transform>().Select(t => t.position.y));
            Assert.All(levels.container.Cast<Transform>(), t => Assert.NotNull(t.GetComponent<Platform>()));
            levels.clean();
            // The count is only checked after one Engine.Step, which gives the removal a frame to
            // take effect.
            Engine.Step();
            Assert.Equal(0, levels.container.childCount);
        }
    }
}
