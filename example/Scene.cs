/*
 * Assembles the game's single scene in code. Build creates the shared assets first: themes,
 * characters and inactive templates. It then creates the systems, menus and world, placing each
 * area under an inactive root recorded in roots, and switches those roots on at the end in
 * creation order. Root, Child, Prefab, Label, ButtonTo, Tween and ScaleAnimator are small
 * factories shared by every build step. The steps depend on each other's fields: BuildAssets sets
 * Themes and Characters, BuildSystems sets Systems, and BuildMenus sets Canvas and MainMenu. Later
 * steps, including the challenges part, read these fields, so the call order in Build must stay as
 * it is.
 */
using System.Collections.Generic;
using System.Reflection;
using Alrenix.Framework;
using Alrenix.Framework.Inventory.Currency;
using Alrenix.Framework.Inventory.Price;
using Alrenix.Framework.Stats;
using Alrenix.Module.Character;
using Alrenix.Module.Revive;
using Alrenix.StackJump.FX;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The one scene, built in code as Unity would load it: every object is made inactive, its
    /// fields are set, and then the roots are switched on in order, so Awake and OnEnable see a
    /// finished scene. Prefabs are assets kept out of the scene (Engine.MarkPrefab); the other
    /// assets are plain ScriptableObjects, with a blank placeholder wherever the game shows art.
    /// </summary>
    public partial class Scene
    {
        /// <summary>
        /// Holds every object made by Root, in creation order. Build activates them in this order,
        /// so an earlier root wakes earlier. Objects made by Child or Prefab are never listed here.
        /// </summary>
        readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Systems is set by BuildSystems and Canvas by BuildMenus. Both are null until those steps
        /// have run, and later steps add components and children to them.
        /// </summary>
        public GameObject Systems, Canvas;
        /// <summary>
        /// Assigned in BuildMenus. The challenge bar is later built as a child of its game object.
        /// </summary>
        public MainMenu MainMenu;
        /// <summary>
        /// Holds one theme per name in BuildAssets, and each theme's ID equals its index.
        /// ThemeBuilder.themes and the character categories both follow this array.
        /// </summary>
        public Theme[] Themes;
        /// <summary>
        /// Each character item points back to this settings asset, and CharacterManager receives it
        /// in BuildSystems.
        /// </summary>
        public CharacterSettings Characters;

        public void Build()
        {
            // Objects wake and start in the order they are built: the menus pick the character
            // before the theme builder places it, and the camera starts last, behind the player.
            BuildAssets();
            // Must follow BuildAssets, because it reads Themes and Characters. It must also come
            // before BuildMenus, whose BuildRevive adds the ReviveManager to Systems.
            BuildSystems();
            // Creates Canvas, MainMenu and the Scenery root, which BuildChallenges and BuildWorld
            // use afterwards.
            BuildMenus();
            BuildLevels();
            BuildUnlocks();
            BuildChallenges();
            BuildOptions();
            BuildFramework();
            // BuildWorld looks up the Scenery root by name, so it only works after BuildMenus.
            BuildWorld();
            // Children made with Child follow their root's state, so they become active here too.
            // The exception is a child that was set inactive itself, such as the reward content.
            foreach (GameObject root in roots)
                root.SetActive(true);
        }

        // Each area of the game adds its objects in a file of its own.
        partial void BuildLevels();
        partial void BuildUnlocks();
        /// <summary>
        /// Implemented in SceneChallenges. It relies on Systems, Canvas and MainMenu already being
        /// set.
        /// </summary>
        partial void BuildChallenges();
        partial void BuildOptions();
        partial void BuildFramework();

        GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            // Made inactive before any component is added, so nothing on it wakes until Build
            // switches it on.
            go.SetActive(false);
            // This list order is the activation order.
            roots.Add(go);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale at their
            // defaults. Its active state in the hierarchy follows the parent's.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            // Never added to roots, so Build does not switch it on.
            Engine.MarkPrefab(go);
            return go;
        }

        static Text Label(GameObject parent, string name, string text = "")
        {
            // Host's show, click and toggle commands find objects by this name. If two active
            // objects share a name, FirstOrDefault takes whichever FindObjectsOfType returns
            // first.
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button ButtonTo(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            Button button = Child(parent, name).AddComponent<Button>();
            button.gameObject.AddComponent<Image>();
            // With a null listener the button has no handler, so Host's click invokes an empty
            // onClick.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        static DOTweenAnimation Tween(GameObject go, string id, DOTweenAnimationType type, Vector3 end, float duration, bool autoPlay = false)
        {
            DOTweenAnimation tween = go.AddComponent<DOTweenAnimation>();
            // The camera's three tweens are told apart by id. Every other caller passes an empty
            // id.
            tween.id = id;
            tween.animationType = type;
            tween.endValueV3 = end;
            tween.duration = duration;
            // Without the flag the tween waits to be played. Of the calls shown, only the main
            // menu title passes true.
            tween.autoPlay = autoPlay;
            tween.easeType = Ease.Linear;
            return tween;
        }

        static AnimationCurve Linear()
        {
            // This Keyframe constructor gives both keys zero tangents. The curve therefore eases
            // in and out rather than following a straight line: it runs from 0 at time 0 to 1 at
            // time 1 and is 0.5 at time 0.5.
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        }

        static Color Rgb(float r, float g, float b)
        {
            // Alpha is fixed at 1, so every colour made here is opaque.
            return new Color(r, g, b, 1);
        }

        static AlrenixAnimator ScaleAnimator(GameObject go, Vector3 from, float duration)
        {
            AlrenixAnimator animator = go.AddComponent<AlrenixAnimator>();
            // Scales the object from "from" back to Vector3.one over duration, following the eased
            // curve. For the currency counter that is 1.2 to 1 over 0.2 seconds.
            animator.animationWrapper = new AlrenixAnimationWrapper {
                objectToLerp = go, animationType = AnimationType.Scale, curve = Linear(),
                duration = duration, startScale = from, endScale = Vector3.one
            };
            return animator;
        }

        // Sets a serialized private field, as the inspector does.
        static void SetField(object target, string field, object value)
        {
            // Only fields declared on the runtime type itself are found, not private fields of a
            // base class. A misspelled name makes GetField return null, so SetValue then throws.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// Blocks, coin, effects and player models: each an inactive template.
        /// </summary>
        GameObject Block(string name, Material material)
        {
            GameObject block = Prefab(name);
            // This is the theme's own platformMaterial object, passed in by BuildAssets, so the
            // block and the theme share one material.
            block.AddComponent<MeshRenderer>().material = material;
            // The pivot is on the tower's axis at the block's foot; the block reaches out 8.7 units
            // along local z to where the player stands.
            BoxCollider box = block.AddComponent<BoxCollider>();
            // The box is 3 × 1 × 3. With a centre y of 0.5 it spans y 0 to 1, and with a centre z
            // of 8.7 it spans z 7.2 to 10.2.
            box.size = new Vector3(3, 1, 3);
            box.center = new Vector3(0, 0.5f, 8.7f);
            block.AddComponent<Platform>();
            return block;
        }

        GameObject PlayerModel(string name, GameObject perfectEffect, GameObject bonusText)
        {
            GameObject model = Prefab(name);
            model.AddComponent<Rigidbody>();
            // The pivot is at the feet.
            model.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            model.AddComponent<Animator>();
            Player player = model.AddComponent<Player>();
            // The single eye is a child of the template, so it is copied along with it.
            player.eyes = new GameObject[] { Child(model, "Eye") };
            player.eyeAnimationCurve = Linear();
            // Rises from 0 to a peak of 1 at half time and falls back to 0. The zero tangents keep
            // the top flat.
            player.jumpAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            // Steps are keyed by JumpCount 0, 3 and 6 with Score 1, 2 and 3. All three use the
            // same effect template.
            player.PerfectJumpSequences = new List<Player.PerfectJumpSequence> {
                new Player.PerfectJumpSequence { JumpCount = 0, Score = 1, newAnimation = perfectEffect },
                new Player.PerfectJumpSequence { JumpCount = 3, Score = 2, newAnimation = perfectEffect },
                new Player.PerfectJumpSequence { JumpCount = 6, Score = 3, newAnimation = perfectEffect },
            };
            player.PerfectJumpBonusText = bonusText;
            // Each call makes a new template, so every character has its own fever effect, unlike
            // the shared perfect effect and bonus text.
            player.FeverModeEffect = Prefab("FeverModeEffect");
            return model;
        }

        void BuildAssets()
        {
            // Made once and passed to every PlayerModel call, so all six characters share these
            // two templates.
            GameObject perfectEffect = Prefab("PerfectJumpEffect");
            ParticleSystem[] sparks = new ParticleSystem[3];
            for (int i = 0; i < sparks.Length; i++)
                sparks[i] = Child(perfectEffect, "Sparks" + i).AddComponent<ParticleSystem>();
            // The component receives the three spark systems made just above.
            perfectEffect.AddComponent<PerfectJumpParticles>().particles = sparks;
            GameObject bonusText = Prefab("PerfectJumpBonusText");
            bonusText.AddComponent<TextMesh>();

            // The length of this array sets Themes.Length. That in turn fixes the number of
            // character categories and the modulus for CategoryInt.
            string[] themeNames = { "Day", "Night", "Desert", "Ice" };
            Themes = new Theme[themeNames.Length];
            for (int i = 0; i < Themes.Length; i++)
            {
                Theme theme = ScriptableObject.CreateInstance<Theme>();
                theme.name = themeNames[i];
                theme.ID = i;
                theme.preview = Placeholder();
                theme.platformMaterial = new Material((Shader)null);
                theme.skybox = new Material((Shader)null);
                // Each theme stacks one block template named after it, for example "DayBlock".
                // Left stacks, right stacks and camera objects stay empty.
                theme.stackObjects = new GameObject[] { Block(themeNames[i] + "Block", theme.platformMaterial) };
                theme.leftStackObjects = new GameObject[0];
                theme.rightStackObjects = new GameObject[0];
                theme.environmentObjects = new GameObject[] { Prefab(themeNames[i] + "Scenery") };
                theme.cameraObjects = new GameObject[0];
                // Colours shift with the index. Night, at index 1, gets Color1 (0.2, 0.5, 0.9),
                // Color2 (0.9, 0.2, 0.5) and Color3 (0.5, 0.9, 0.2). Day has 0 in each of those
                // shifted channels.
                theme.Color1 = Rgb(0.2f * i, 0.5f, 0.9f);
                theme.Color2 = Rgb(0.9f, 0.2f * i, 0.5f);
                theme.Color3 = Rgb(0.5f, 0.9f, 0.2f * i);
                theme.fogColor = Color.grey;
                theme.PlatformColor1 = Color.white;
                theme.PlatformColor2 = Color.grey;
                // The blue channel rises by 0.25 per theme: Day 0, Night 0.25, Desert 0.5, Ice
                // 0.75.
                theme.scoreCounterColor = Rgb(1, 1, 0.25f * i);
                theme.scoreCounterShadowColor = Color.black;
                theme.levelCompleteColor = Rgb(0.2f, 0.8f, 0.3f);
                theme.levelIncompleteColor = Rgb(0.9f, 0.2f, 0.2f);
                Themes[i] = theme;
            }

            Characters = ScriptableObject.CreateInstance<CharacterSettings>();
            Characters.name = "CharacterSettings";
            Characters.Characters = new List<CharacterItem>();
            string[] characterNames = { "Cube", "Ball", "Cat", "Robot", "Ghost", "Star" };
            for (int i = 0; i < characterNames.Length; i++)
            {
                CharacterItem character = ScriptableObject.CreateInstance<CharacterItem>();
                character.name = characterNames[i];
                character.ID = i;
                character.Name = characterNames[i];
                // With four themes the six characters fall into categories 0, 1, 2, 3, 0, 1. That
                // puts Cube and Ghost under Day, Ball and Star under Night, Cat under Desert and
                // Robot under Ice.
                character.CategoryInt = i % Themes.Length;
                character.Model = PlayerModel(characterNames[i] + "Model", perfectEffect, bonusText);
                character.DescriptionTermData = characterNames[i] + " description";
                character.PreviewImage = Placeholder();
                character.PreviewLockedImage = Placeholder();
                // Each item refers back to the settings that list it.
                character.CharacterSettings = Characters;
                Characters.Characters.Add(character);
            }
            // The last character is unlocked by reaching a score instead of being bought.
            CharacterItem star = Characters.Characters[characterNames.Length - 1];
            star.UnlockRequirement = true;
            // The stat name and the value 25 must match the description text below, so change them
            // together.
            star.Statistic = "TopScore";
            star.Value = 25;
            star.DescriptionTermData = "Score 25 in one run";
            // Only Cube is a default character.
            Characters.DefaultCharacters = new CharacterItem[] { Characters.Characters[0] };
            Characters.DefaultPreviewImage = Placeholder();
            Characters.HiddenCharacterPreview = Placeholder();
            // One category per theme: a character's category is also the ID of its theme.
            Characters.Categories = new CharacterSettings.CharacterCategory[Themes.Length];
            for (int i = 0; i < Themes.Length; i++)
            {
                // The lambda captures the loop variable, but FindAll runs at once within the same
                // iteration. Each category therefore gets the characters of its own index: 2, 2, 1
                // and 1.
                Characters.Categories[i] = new CharacterSettings.CharacterCategory {
                    Name = themeNames[i], Characters = Characters.Characters.FindAll(c => c.CategoryInt == i), IncludeInUnlockingMachine = true, CategoryTermName = themeNames[i]
                };
            }
            Characters.PriceItem = ScriptableObject.CreateInstance<PriceItem>();
            Characters.PriceItem.name = "CharacterPrice";
            // Prices are stored under names, and these three are the only entries.
            Characters.PriceItem.prices = new List<PriceItem.NamedPrice> {
                new PriceItem.NamedPrice { name = "StartPrice", price = 100 },
                new PriceItem.NamedPrice { name = "IncreasePrice", price = 50 },
                new PriceItem.NamedPrice { name = "MaxPrice", price = 200 },
            };
        }

        static Sprite Placeholder()
        {
            // Returns a new empty sprite on every call, so no two previews share an instance.
            return new Sprite();
        }

        /// <summary>
        /// Camera with its follow script and tweens, the ground, the tower's container and the
        /// theme builder.
        /// </summary>
        void BuildWorld()
        {
            GameObject environment = Root("Environment");
            // The ground's top is a hair above the player's feet, so standing on it is a contact.
            environment.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
            // The box is 1 high and centred at y -0.45, so its top lies at y 0.05.
            environment.transform.position = new Vector3(0, -0.45f, 0);

            GameObject tower = Root("Tower");
            // Scenery and its ThemeBuilder come from BuildMenus. If no root has this name, Find
            // returns null and the GetComponent call below throws.
            GameObject scenery = roots.Find(root => root.name == "Scenery");

            GameObject hud = Root("HUD");
            // ChunksManager and ThemeBuilder both receive this same label.
            Text score = Label(hud, "ScoreCounter", "0");
            score.gameObject.AddComponent<Shadow>();
            score.gameObject.AddComponent<Outline>();
            Text indicator = Label(hud, "ScoreIndicator");
            indicator.gameObject.AddComponent<Shadow>();
            indicator.gameObject.AddComponent<Outline>();

            ChunksManager chunks = tower.AddComponent<ChunksManager>();
            // The tower's chunks are parented under its own transform.
            chunks.chunksContainer = tower.transform;
            chunks.scoreCounter = score;
            chunks.timescaleIncrease = 0.01f;
            chunks.platformStartDistance = 8;
            chunks.lowSpeed = 90;
            chunks.highSpeed = 120;
            chunks.lowInterval = 1.2f;
            chunks.highInterval = 1.6f;
            chunks.lowClusterSize = 2;
            chunks.highClusterSize = 3;
            chunks.blockFlashCurve = Linear();

            // BuildMenus added this ThemeBuilder with no fields set. They are filled here, while
            // every root is still inactive.
            ThemeBuilder builder = scenery.GetComponent<ThemeBuilder>();
            builder.themes = Themes;
            builder.scoreCounter = score;
            builder.scoreIndicator = indicator;
            builder.scoreImages = new SpriteRenderer[0];
            builder.scoreImagesShadow = new SpriteRenderer[0];
            builder.scoreParticles = new ParticleSystem[0];
            builder.uiColor = new Graphic[0];
            builder.environmentContainer = scenery.transform;

            GameObject camera = Root("Main Camera");
            // This matches the end point of the toMainMenu tween, so playing that tween first
            // leaves the camera where it is.
            camera.transform.position = new Vector3(0, 6, -12.8f);
            builder.mainCamera = camera.AddComponent<Camera>();
            CameraFollow follow = camera.AddComponent<CameraFollow>();
            follow.cameraMoveUpCurve = Linear();
            follow.cameraMoveUpTime = 0.3f;
            follow.finalMoveOutCurve = Linear();
            follow.finalMoveOutTime = 1f;
            follow.rotationDamping = 5;
            Tween(camera, "toMainMenu", DOTweenAnimationType.Move, new Vector3(0, 6, -12.8f), 0.5f);
            // The gameplay view lowers the camera by 2 units. The character select view lowers it
            // by 3 and pulls it back 2.2 units from the start position.
            Tween(camera, "toGameplay", DOTweenAnimationType.Move, new Vector3(0, 4, -12.8f), 0.5f);
            Tween(camera, "toCharacterSelect", DOTweenAnimationType.Move, new Vector3(0, 3, -15f), 0.5f);
        }

        /// <summary>
        /// The managers: game, themes, characters, stats and currency, leveling, audio and ads.
        /// </summary>
        void BuildSystems()
        {
            // Systems is the first root created, so its managers are switched on before any other
            // object.
            Systems = Root("Systems");
            GameManager game = Systems.AddComponent<GameManager>();
            game.enableThemeSelection = true;
            game.challengesEnabled = true;
            game.enableFeverMode = true;
            game.levelNumber = 20;
            game.endlessLevelNumber = 10;
            game.PerfectJumpPrecision = 2;
            GameObject coin = Prefab("Coin");
            // As a trigger, the coin reports overlaps without physically blocking anything.
            coin.AddComponent<BoxCollider>().isTrigger = true;
            coin.AddComponent<CurrencyObject>().ps = Child(coin, "Sparkle").AddComponent<ParticleSystem>();
            game.currencyObject = coin;
            game.currencyVerticalOffset = 1.5f;
            game.currencyRangeMin = 3;
            game.currencyRangeMax = 4;

            Systems.AddComponent<CharacterUnlockStarter>();

            ThemeManager themes = Systems.AddComponent<ThemeManager>();
            // Only Day is a default theme.
            themes.DefaultThemes = new Theme[] { Themes[0] };
            Systems.AddComponent<CharacterManager>().CharacterSettings = Characters;
            Systems.AddComponent<StatManager>();
            Systems.AddComponent<CurrencyManager>();
            LevelingManager leveling = Systems.AddComponent<LevelingManager>();
            // The leveling panel and vibration button hang under Systems, not under Canvas.
            leveling.panel = Child(Systems, "LevelingPanel");
            leveling.progressBar = Child(leveling.panel, "LevelProgress").AddComponent<Image>();
            leveling.levelText = Label(leveling.panel, "LevelNumber");
            Systems.AddComponent<AlrenixAnimationHandler>();
            Systems.AddComponent<AudioController>();
            // Each perfect landing of a streak plays its sound a step higher.
            AudioController.PitchStep["Perfect"] = 0.1f;
            Systems.AddComponent<AdsManagerInfo>();
            VibrationManager vibration = Systems.AddComponent<VibrationManager>();
            vibration.vibrationButton = Child(Systems, "VibrationButton");
        }

        /// <summary>
        /// The revive offer: a prefab screen that ReviveManager builds under the canvas on the first
        /// death, with its video, pay and refuse buttons, status and countdown.
        /// </summary>
        void BuildRevive()
        {
            GameObject prefab = Prefab("ReviveScreen");
            // Host's click checks every CanvasGroup from a button up to the root. If this group
            // stops blocking raycasts or stops being interactable, the screen's buttons ignore
            // clicks.
            prefab.AddComponent<CanvasGroup>();
            ReviveScreen screen = prefab.AddComponent<ReviveScreen>();
            // Each button's listener is a method of the ReviveScreen on this same template.
            Button video = ButtonTo(prefab, "ReviveVideoButton", screen.OnClickVideoButton);
            Child(video.gameObject, "VideoTimer").AddComponent<Image>();
            Button pay = ButtonTo(prefab, "RevivePayButton", screen.OnClickAcceptRevive);
            Child(pay.gameObject, "PayTimer").AddComponent<Image>();
            screen.YesButtonPrice = Label(pay.gameObject, "RevivePrice");
            ButtonTo(prefab, "ReviveNoButton", screen.OnClickRefuseRevive);
            // These two fields are non-public, so they are set through SetField. The strings must
            // match the field names in ReviveScreen exactly.
            SetField(screen, "VideoButton", video.gameObject);
            SetField(screen, "YesButton", pay.gameObject);
            screen.StatusText = Label(prefab, "ReviveStatus");
            screen.StatusBarText = Label(prefab, "ReviveStatusBar");
            screen.StatusSlider = Child(prefab, "ReviveSlider").AddComponent<Slider>();
            screen.countdownAnimation = Child(prefab, "ReviveCountdown");
            // The ring shrinks to zero scale over 3 seconds.
            Tween(Child(screen.countdownAnimation, "Ring"), "", DOTweenAnimationType.Scale, Vector3.zero, 3);
            // Set inactive inside the template, so it stays hidden when the screen appears until
            // something activates it.
            screen.countdownAnimation.SetActive(false);

            // This needs Systems, which BuildSystems creates before BuildMenus calls this method.
            ReviveManager revive = Systems.AddComponent<ReviveManager>();
            revive.reviveUIData = ScriptableObject.CreateInstance<ReviveUIData>();
            revive.reviveUIData.name = "ReviveUI";
            revive.reviveUIData.UIPrefab = prefab;
            // This needs Canvas, which BuildMenus assigns before calling BuildRevive.
            revive.screenParent = Canvas.transform;
        }

        /// <summary>
        /// The main menu, the currency bar and the character menus.
        /// </summary>
        void BuildMenus()
        {
            // Canvas is created before Scenery, so it wakes earlier.
            Canvas = Root("Canvas");
            BuildCharacterMenus();
            // The theme builder starts after the character menus and before the main menu, whose
            // opening applies the selected theme over the character's.
            Root("Scenery").AddComponent<ThemeBuilder>();
            // Called only after Canvas is assigned, because the revive manager parents its screen
            // under Canvas.
            BuildRevive();

            GameObject menu = Child(Canvas, "MainMenu");
            // A single component is stored both in the local variable and in the MainMenu field,
            // which BuildChallenges later uses.
            MainMenu main = MainMenu = menu.AddComponent<MainMenu>();
            main.canvasGroup = menu.AddComponent<CanvasGroup>();
            main.HighScore = Label(menu, "HighScore");
            main.LastScore = Label(menu, "LastScore");
            // Host's "toggle AudioToggle on|off" command sets isOn on this component.
            main.audioToggle = Child(menu, "AudioToggle").AddComponent<Toggle>();
            main.enableOnClose = new GameObject[0];
            main.disableFirstTime = new GameObject[0];
            main.openMainMenuAnimations = new DOTweenAnimation[0];
            Tween(Child(menu, "Title"), "", DOTweenAnimationType.Move, new Vector3(0, 100, 0), 0.3f, true);
            // Host's "click CharactersButton" reaches OpenCharacterMenu only if the button is
            // interactable and no group above it blocks input, including MainMenu's own
            // CanvasGroup.
            ButtonTo(menu, "CharactersButton", main.OpenCharacterMenu);

            GameObject currency = Child(Canvas, "CurrencyPanel");
            CurrencyPanel panel = currency.AddComponent<CurrencyPanel>();
            Tween(currency, "", DOTweenAnimationType.Move, new Vector3(0, -50, 0), 0.3f);
            GameObject bar = Child(currency, "CurrencyBar");
            Text counterText = Label(bar, "CurrencyCounter", "0");
            // The animator is attached to the same object as the counter and scales it from 1.2
            // back to 1 over 0.2 seconds.
            counterText.gameObject.AddComponent<CurrencyCounter>().Animation = ScaleAnimator(counterText.gameObject, Vector3.one * 1.2f, 0.2f);

            GameObject perfect = Child(Canvas, "PerfectJumpCounter");
            PerfectJumpCounterUI perfectUi = perfect.AddComponent<PerfectJumpCounterUI>();
            perfectUi.content = Child(perfect, "Content").transform;
            perfectUi.text = Label(perfectUi.content.gameObject, "PerfectJumpCount");
            // The scale tween runs on the content object, while the move tween runs on the counter
            // object itself.
            perfectUi.anim = Tween(perfectUi.content.gameObject, "", DOTweenAnimationType.Scale, Vector3.one, 0.2f);
            perfectUi.moveAnim = Tween(perfect, "", DOTweenAnimationType.Move, new Vector3(0, 20, 0), 0.2f);
        }
    }
}
