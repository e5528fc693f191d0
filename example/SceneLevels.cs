/*
 * Builds the level mode. It creates preset LevelData assets in four categories and gathers them
 * into a LevelSettings handed to a new LevelManager under Systems. It also sets the
 * LevelingManager already on Systems, builds a level select menu with one page per category, and
 * adds the HUD shown during a level and the main menu's levels button. Entry and PresetLevel
 * create the data, and LevelTileName renames each generated tile when it starts. BuildFramework
 * later finds the LevelManager under Systems by name to reach its fire particles, so BuildLevels
 * has to run before it.
 */
using Alrenix.Framework;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using DG.Tweening.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Levels = Alrenix.StackJump.LevelManager;
using Side = Alrenix.StackJump.LevelManager.LevelData.Direction;

namespace Example
{
    public partial class Scene
    {
        // Setting (--leveling): endless runs are split into levels.
        public static bool Leveling;

        /// <summary>
        /// Names a level tile after its category and level ("Level3-1"), so a player can click it.
        /// </summary>
        class LevelTileName : MonoBehaviour
        {
            /// <summary>
            /// Runs on each tile the generators make from the prefab, which carries
            /// LevelSelectTile, so GetComponent finds it there.
            /// </summary>
            void Start()
            {
                LevelSelectTile tile = GetComponent<LevelSelectTile>();
                // The IDs are zero-based, so categoryID 2 and levelID 0 give "Level3-1". The
                // parentheses matter: without them, "Level" + 2 + 1 would concatenate to
                // "Level21".
                name = "Level" + (tile.categoryID + 1) + "-" + (tile.levelID + 1);
            }
        }

        /// <summary>
        /// One block of a preset level: its side, speed in degrees a second, seconds after the block
        /// before it, and whether it is a fireball.
        /// </summary>
        static Levels.LevelData.PlatformData Entry(Side side, float speed, float interval, bool fireball = false)
        {
            // The fireball flag picks the Fireball property and otherwise Normal. It defaults to
            // false, so most entries omit it.
            return new Levels.LevelData.PlatformData {
                direction = side, speed = speed, interval = interval,
                property = fireball ? Levels.LevelData.PlatformProperty.Fireball : Levels.LevelData.PlatformProperty.Normal
            };
        }

        /// <summary>
        /// Creates an in-memory LevelData named as given, with the entries in the order listed. The
        /// first entry of each preset uses an interval of 0.
        /// </summary>
        static Levels.LevelData PresetLevel(string name, params Levels.LevelData.PlatformData[] platforms)
        {
            Levels.LevelData level = ScriptableObject.CreateInstance<Levels.LevelData>();
            level.name = name;
            level.platforms = platforms;
            return level;
        }

        /// <summary>
        /// The preset levels (four categories, one a page of the level menu), the level menu with
        /// its tiles, the main menu's levels button and the leveling mode's settings.
        /// </summary>
        partial void BuildLevels()
        {
            // Kept in a variable because the same LevelData instance is listed in two categories:
            // Fireballs and Rush.
            Levels.LevelData fireballs1 = PresetLevel("Fireballs1", Entry(Side.Left, 90, 0), Entry(Side.Right, 120, 1.6f, true), Entry(Side.Left, 90, 1.6f));
            Levels.LevelSettings settings = ScriptableObject.CreateInstance<Levels.LevelSettings>();
            settings.name = "LevelSettings";
            // The four categories take Themes[0] to Themes[3], so Themes needs at least four
            // entries.
            settings.LevelCategories = new Levels.LevelSettings.LevelCategory[] {
                new Levels.LevelSettings.LevelCategory { Name = "Classic", gameMode = Levels.LevelSettings.GameMode.Normal, Theme = Themes[0], Levels = new Levels.LevelData[] {
                    PresetLevel("Classic1", Entry(Side.Left, 90, 0), Entry(Side.Right, 90, 1.5f), Entry(Side.Left, 100, 1.5f)),
                    PresetLevel("Classic2", Entry(Side.Right, 100, 0), Entry(Side.Right, 100, 1.4f), Entry(Side.Left, 110, 1.4f), Entry(Side.Left, 110, 1.4f)),
                    PresetLevel("Classic3", Entry(Side.Left, 110, 0), Entry(Side.Right, 120, 1.3f), Entry(Side.Left, 120, 1.3f), Entry(Side.Right, 130, 1.3f)),
                } },
                new Levels.LevelSettings.LevelCategory { Name = "Perfect Jumps", gameMode = Levels.LevelSettings.GameMode.PerfectJumps, Theme = Themes[1], Levels = new Levels.LevelData[] {
                    PresetLevel("Perfect1", Entry(Side.Left, 90, 0), Entry(Side.Right, 90, 1.6f), Entry(Side.Left, 90, 1.6f)),
                    PresetLevel("Perfect2", Entry(Side.Right, 100, 0), Entry(Side.Left, 100, 1.5f), Entry(Side.Left, 100, 1.5f), Entry(Side.Right, 100, 1.5f)),
                    PresetLevel("Perfect3", Entry(Side.Left, 110, 0), Entry(Side.Left, 110, 1.4f), Entry(Side.Right, 110, 1.4f), Entry(Side.Right, 110, 1.4f)),
                } },
                new Levels.LevelSettings.LevelCategory { Name = "Fireballs", gameMode = Levels.LevelSettings.GameMode.Fireball, Theme = Themes[2], Levels = new Levels.LevelData[] {
                    fireballs1,
                    PresetLevel("Fireballs2", Entry(Side.Right, 100, 0), Entry(Side.Left, 100, 1.5f), Entry(Side.Right, 120, 1.5f, true), Entry(Side.Left, 100, 1.5f)),
                    PresetLevel("Fireballs3", Entry(Side.Left, 110, 0), Entry(Side.Left, 130, 1.4f, true), Entry(Side.Right, 110, 1.4f), Entry(Side.Left, 110, 1.4f)),
                } },
                // Rush plays the first fireball level again, its fireball built as a plain block.
                new Levels.LevelSettings.LevelCategory { Name = "Rush", gameMode = Levels.LevelSettings.GameMode.Normal, Theme = Themes[3], Levels = new Levels.LevelData[] {
                    PresetLevel("Rush1", Entry(Side.Right, 140, 0), Entry(Side.Left, 150, 1.1f), Entry(Side.Right, 160, 1f)),
                    fireballs1,
                    PresetLevel("Rush3", Entry(Side.Left, 160, 0), Entry(Side.Right, 160, 1f), Entry(Side.Left, 170, 1f), Entry(Side.Right, 180, 0.9f)),
                } },
            };
            // The fireball sweeps round the tower like a block, its body where the player stands.
            settings.fireball = Prefab("Fireball");
            settings.fireball.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            // The fireball prefab's collider is centred 0.5 up and 8.7 along z from its pivot.
            settings.fireball.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 8.7f);
            settings.fireball.AddComponent<Platform>();
            settings.fireParticles = Prefab("FireParticles");
            settings.fireParticles.AddComponent<ParticleSystem>();
            // The object is named LevelManager under Systems, the name BuildFramework looks up to
            // reach levelSettings.fireParticles.
            Child(Systems, "LevelManager").AddComponent<Levels.LevelManager>().levelSettings = settings;

            // Reads a LevelingManager that must already be on Systems. IsLevelingActive follows
            // the --leveling setting.
            LevelingManager leveling = Systems.GetComponent<LevelingManager>();
            leveling.firstLevelStacks = 3;
            leveling.stacksIncreasePerLevel = 1;
            leveling.IsLevelingActive = Leveling;

            GameObject root = Child(Canvas, "LevelSelectMenu");
            LevelSelectMenu menu = root.AddComponent<LevelSelectMenu>();
            GameObject content = Child(root, "LevelMenuContent");
            // The menu content starts hidden. The menu's one animation scales it from 0.9 over 0.3
            // seconds.
            content.SetActive(false);
            menu.content = content.transform;
            menu.canvasGroup = content.AddComponent<CanvasGroup>();
            menu.animations = new AlrenixAnimator[] { ScaleAnimator(content, Vector3.one * 0.9f, 0.3f) };
            menu.levelTitle = Label(content, "LevelTitle").gameObject.AddComponent<Localize>();
            menu.levelCounter = Label(content, "LevelCounter");
            // Each arrow scrolls one way and gets its own scale animator, to zero over 0.2
            // seconds.
            menu.leftArrow = ButtonTo(content, "LevelsLeft", menu.ScrollLeft).transform;
            ScaleAnimator(menu.leftArrow.gameObject, Vector3.zero, 0.2f);
            menu.rightArrow = ButtonTo(content, "LevelsRight", menu.ScrollRight).transform;
            ScaleAnimator(menu.rightArrow.gameObject, Vector3.zero, 0.2f);
            // Back closes the level menu, then opens the main menu.
            menu.closeButton = ButtonTo(content, "LevelsBack", () => { menu.CloseMenu(); MainMenu.Open(); });

            // The pages stand side by side in the scroll's content; page i is in view at -i * 1000.
            const float pageWidth = 1000;
            // One page per category, so four pages here. The breakpoints and pagination dots
            // arrays are sized to match.
            int pages = settings.LevelCategories.Length;
            menu.scroll = Child(content, "LevelScroll").AddComponent<ScrollRect>();
            menu.scroll.content = Child(menu.scroll.gameObject, "Pages").AddComponent<RectTransform>();
            menu.scrollBreakpoints = new float[pages];
            GameObject dots = Child(content, "Dots");
            menu.PaginationDots = new Image[pages];
            // The complete and incomplete pagination entries are both set by Placeholder.
            menu.PaginationIncomplete = Placeholder();
            menu.PaginationComplete = Placeholder();

            GameObject tile = Prefab("LevelTile");
            tile.AddComponent<Button>();
            LevelSelectTile tileScript = tile.AddComponent<LevelSelectTile>();
            // A click on a tile calls that tile's StartLevel.
            tile.GetComponent<Button>().onClick.AddListener(tileScript.StartLevel);
            tileScript.bg = tile.AddComponent<Image>();
            tileScript.textID = Label(tile, "TileNumber");
            GameObject checkmark = Child(tile, "Checkmark");
            // The checkmark starts at scale zero, and its tween brings it to one in 0.3 seconds.
            checkmark.transform.localScale = Vector3.zero;
            tileScript.checkmarkAnimation = Tween(checkmark, "", DOTweenAnimationType.Scale, Vector3.one, 0.3f);
            tile.AddComponent<LevelTileName>();

            for (int i = 0; i < pages; i++)
            {
                // Copied so each dot's lambda keeps its own page number.
                int page = i;
                // For i = 2, the breakpoint is -2000 and Page3 sits at x = 2000. Scrolling the
                // content to -2000 brings that page into view.
                menu.scrollBreakpoints[i] = -i * pageWidth;
                GameObject pageObject = Child(menu.scroll.content.gameObject, "Page" + (i + 1));
                pageObject.transform.localPosition = new Vector3(i * pageWidth, 0, 0);
                // Each page's generator fills in tiles for its own category from the shared tile
                // prefab.
                LevelSelectTileGenerator generator = pageObject.AddComponent<LevelSelectTileGenerator>();
                generator.categoryID = i;
                generator.tilePrefab = tile;
                menu.PaginationDots[i] = ButtonTo(dots, "Dot" + (i + 1), () => menu.Goto(page)).GetComponent<Image>();
            }

            // Shown while a level is played: leaving stops the run and goes back to the level menu.
            GameObject hud = Child(Canvas, "LevelHud");
            // The HUD starts hidden and is listed in EnableOnLevelStart. Its exit button calls
            // OnLevelExit.
            hud.SetActive(false);
            menu.EnableOnLevelStart = new Transform[] { hud.transform };
            ButtonTo(hud, "LevelExitButton", menu.OnLevelExit);

            GameObject mainMenu = MainMenu.gameObject;
            // The levels button closes the main menu before opening the level menu.
            Button levels = ButtonTo(mainMenu, "LevelsButton", () => { MainMenu.Close(); menu.OpenMenu(); });
            MainMenuButtonFill fill = Child(levels.gameObject, "LevelsFill").AddComponent<MainMenuButtonFill>();
            // A fill of type Levels, drawing on an Image added to the same object.
            fill.fillType = MainMenuButtonFill.FillType.Levels;
            fill.image = fill.gameObject.AddComponent<Image>();
        }
    }
}
