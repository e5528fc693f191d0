using Alrenix.Framework;
using Alrenix.Framework.Events;
using Alrenix.Framework.Events.Logging;
using Alrenix.Framework.Interface;
using Alrenix.Framework.Menu;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Stats;
using Alrenix.Module.Character;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public partial class Scene
    {
        // Setting (--event-log): every event operation goes to the log.
        public static bool EventLog;

        public LevelController LevelController;

        /// <summary>
        /// The event framework, the UI animation pieces and the utilities: subscribers that react
        /// to the game's events, the front screen that follows the main menu, the game-over banner
        /// that holds the end chain until it has faded, the total-score counter, the perfect popup,
        /// the click guard on the buy button, the debug event log and the level controller.
        /// </summary>
        partial void BuildFramework()
        {
            GameObject framework = Root("Framework");
            framework.AddComponent<MenuScreenManager>();
            GameObject front = Child(Canvas, "FrontScreen");
            MenuFront menuFront = front.AddComponent<MenuFront>();

            EventData gameEvents = ScriptableObject.CreateInstance<EventData>();
            gameEvents.name = "GameEvents";
            SetField(gameEvents, "eventNames", new string[] { "OnDeath", "OnPerfectJump", "OnMenuOpened", "OnMenuClosed", "OnGameEnd" });

            // Game over: the banner pops in when the run ends; as the first step of the end chain
            // it fades out, and only then the chain goes on to the menus.
            GameObject banner = Child(Canvas, "GameOverBanner");
            banner.SetActive(false);
            Label(banner, "GameOverText", "Game over");
            banner.AddComponent<ScoreIndicatorOffset>();
            AlrenixAnimationActivator popIn = banner.AddComponent<AlrenixAnimationActivator>();
            popIn.OnEnabledForward = true;
            popIn.multiAnimations = new AlrenixMultiAnimator[] {
                MultiAnimator("BannerScaleIn", new AlrenixAnimationWrapper { animationType = AnimationType.Scale, duration = 0.3f, startScale = Vector3.one * 0.5f, endScale = Vector3.one }),
                MultiAnimator("BannerFadeIn", new AlrenixAnimationWrapper { animationType = AnimationType.Color, animationMaterialType = AnimationMaterialType.Text, duration = 0.3f, startAlpha = 0, endAlpha = 1 })
            };
            AlrenixAnimator fadeOut = framework.AddComponent<AlrenixAnimator>();
            fadeOut.animationId = "BannerFadeOut";
            fadeOut.animationWrapper = new AlrenixAnimationWrapper {
                objectToLerp = banner, animationType = AnimationType.Color, animationMaterialType = AnimationMaterialType.Text,
                duration = 0.3f, startAlpha = 1, endAlpha = 0
            };
            UnityAction next = () => GameEventManager.Instance.NotifyCallback("OnGameEnd", new GameEventArgs());
            fadeOut.animationWrapper.OnFinished.AddListener(() => banner.SetActive(false));
            fadeOut.animationWrapper.OnFinished.AddListener(next);
            // A finished level shows no banner: the chain goes straight on.
            GameEventManager.Instance.SubscribeWithPriority("OnGameEnd", (sender, args) =>
            {
                if (banner.activeSelf)
                    fadeOut.DoAnimate();
                else
                    next();
            }, 1);

            // A perfect landing flashes a popup that switches itself off.
            GameObject perfect = Child(Canvas, "PerfectPopup");
            perfect.SetActive(false);
            Label(perfect, "PerfectText", "Perfect!");
            perfect.AddComponent<ScoreIndicatorOffset>();
            perfect.AddComponent<AutoDeactivateGameObject>().activateAfterSeconds = 1;

            // The total of all scores, counted up on the menu after each run with its "+N".
            GameObject panel = Child(Canvas, "TotalScorePanel");
            panel.transform.position = new Vector3(0, -200, 0);
            Text increase = Label(panel, "TotalScoreIncrease");
            increase.gameObject.SetActive(false);
            AlrenixAnimator show = Slide(panel, "show", new Vector3(0, -200, 0), Vector3.zero);
            show.animationWrapper.OnStarted.AddListener(() => increase.gameObject.SetActive(true));
            Slide(panel, "hide", Vector3.zero, new Vector3(0, -200, 0));
            Text total = Label(panel, "TotalScore", SaveManager.Load<int>("Stat_TotalScore").ToString());
            NumbersUpdate counter = total.gameObject.AddComponent<NumbersUpdate>();
            counter.animationObject = panel;
            counter.animationStart = "show";
            counter.animationEnd = "hide";
            counter.numberIncreaseDisplay = increase;

            string[] events = gameEvents.GetEventNames();
            Subscriber(framework, events[0], () => banner.SetActive(true));
            Subscriber(framework, events[1], () => perfect.SetActive(true));
            Subscriber(framework, events[2], () =>
            {
                menuFront.OpenMenu();
                counter.SetNumber(StatManager.Instance.GetStatValue("TotalScore").GetValue<int>());
            });
            Subscriber(framework, events[3], menuFront.CloseMenu);

            if (EventLog)
                framework.AddComponent<DebugEventLogger>();

            // A second tap on the buy button within the guard's time is dropped.
            CharacterSelect.CharacterBuyButton.AddComponent<CanvasGroup>();
            CharacterSelect.CharacterBuyButton.AddComponent<ButtonClickSpamPrevention>();

            // Each theme's scenery carries a backdrop in the theme's first colour; the carousel's
            // models turn their eyes to where the camera stands over the carousel; the fire of a
            // fireball burns out.
            foreach (Theme theme in Themes)
            {
                GameObject backdrop = Child(theme.environmentObjects[0], "Backdrop");
                backdrop.AddComponent<ThemeRecolor>().sr = backdrop.AddComponent<SpriteRenderer>();
            }
            GameObject viewpoint = Child(CharacterSelect.gameObject, "CarouselViewpoint");
            viewpoint.transform.position = new Vector3(0, 3, -15);
            foreach (CharacterItem character in Characters.Characters)
            {
                LookAt look = character.Model.AddComponent<LookAt>();
                look.eyes = new GameObject[] { character.Model.transform.Find("Eye").gameObject };
                look.lookAtTarget = viewpoint;
            }
            Systems.transform.Find("LevelManager").GetComponent<Alrenix.StackJump.LevelManager.LevelManager>().levelSettings.fireParticles.AddComponent<SelfDestruct>().SDTimer = 2;

            // The level controller builds towers of random stacks into its container.
            GameObject stackA = Prefab("StackA");
            stackA.AddComponent<MeshRenderer>();
            GameObject stackB = Prefab("StackB");
            stackB.AddComponent<MeshRenderer>();
            LevelController = framework.AddComponent<LevelController>();
            LevelController.container = Child(framework, "LevelStacks").transform;
            LevelController.stacks = new System.Collections.Generic.List<GameObject> { stackA, stackB };
        }

        static void Subscriber(GameObject parent, string eventName, UnityAction action)
        {
            EventSubscriber subscriber = Child(parent, eventName + "Subscriber").AddComponent<EventSubscriber>();
            UnityEvent onEvent = new UnityEvent();
            onEvent.AddListener(action);
            SetField(subscriber, "eventName", eventName);
            SetField(subscriber, "onEvent", onEvent);
        }

        static AlrenixMultiAnimator MultiAnimator(string name, AlrenixAnimationWrapper animation)
        {
            AlrenixMultiAnimator multi = ScriptableObject.CreateInstance<AlrenixMultiAnimator>();
            multi.name = name;
            multi.animation = animation;
            return multi;
        }

        static AlrenixAnimator Slide(GameObject go, string id, Vector3 from, Vector3 to)
        {
            AlrenixAnimator animator = go.AddComponent<AlrenixAnimator>();
            animator.animationId = id;
            animator.animationWrapper = new AlrenixAnimationWrapper {
                objectToLerp = go, animationType = AnimationType.Position, animationPositionType = AnimationPositionType.PointToPoint,
                duration = 0.25f, startPos = from, endPos = to
            };
            return animator;
        }
    }
}
