/*
 * Builds the scene's look from a Theme asset and spawns the player character. A theme comes either
 * from testTheme, which overrides everything, or from themes indexed by a character's CategoryInt
 * through handleTheme. setTheme clears and re-instantiates environment and camera children,
 * recolors score text, sprites, particles and UI graphics, and writes colors into skybox, fog and
 * the theme's shared materials. setCharacter replaces Player.Instance with a fresh model. Other
 * code then reads the active theme through currentTheme for stack blocks, the platform material
 * and the {X} placeholder in strings, so those getters need setTheme to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alrenix.Framework.Audio;
using Alrenix.Framework.Saving;
using ArabicSupport;
using Alrenix.Module.Character;
using Alrenix.Module.Utility;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.UI;
using System.Collections;

namespace Alrenix.StackJump.Themes
{
    public class ThemeBuilder : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other components can reach the builder from their Start.
        /// </summary>
        public static ThemeBuilder instance;
        public Theme[] themes;

        public int themeChangeFrequency;
        public bool selectInOrder;

        /// <summary>
        /// When assigned, changeTheme uses this instead of themes[currentThemeIdx], whatever the
        /// index is.
        /// </summary>
        public Theme testTheme;

        public bool enablePlatformMirrors;

        public Camera mainCamera;

        public Text scoreCounter;

        public Text scoreIndicator;

        public SpriteRenderer[] scoreImages;
        public SpriteRenderer[] scoreImagesShadow;
        public ParticleSystem[] scoreParticles;
       
        public Graphic[] uiColor;

        public Transform environmentContainer;

        /// <summary>
        /// Theme last applied by setTheme; it is null until then, and the getters below dereference
        /// it.
        /// </summary>
        Theme currentTheme;
        /// <summary>
        /// Index into themes, taken from the character's CategoryInt in handleTheme and shown
        /// 1-based by ThemeString.
        /// </summary>
        int currentThemeIdx;

        int numberOfRuns;

        public CharacterItem currentChar;

        /// <summary>
        /// Camera position at Start, used to place camera-attached theme objects relative to where
        /// the camera began.
        /// </summary>
        Vector3 defaultCameraPosition;

        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            defaultCameraPosition = Camera.main.transform.position;
            // currentThemeIdx is still 0 here, so the first theme (or testTheme) is applied
            // together with the selected character.
            changeTheme();
        }

        /// <summary>
        /// Picks the character (specific, else the menu's selected one, else a random one) and uses
        /// its category as the theme index. With no specific or selected character and doChar false
        /// it returns without changing anything.
        /// </summary>
        public void handleTheme(bool doChar = true, bool doTheme = true, CharacterItem specific = null)
        {
            var char_to_use = specific;
            if (char_to_use == null)
            {
                var selected_char = CharacterMenu.instance.GetSelectedCharacter();
                if (selected_char == null)
                {
                    if (doChar == false) return;
                    char_to_use = CharacterMenu.instance.GetRandomCharacter();
                }
                else
                {
                    char_to_use = selected_char;
                }
            }
            currentThemeIdx = char_to_use.CategoryInt;
            // Keeps the index in range: with five themes a CategoryInt of 7 becomes 4 and -1
            // becomes 0.
            currentThemeIdx = Mathf.Clamp(currentThemeIdx, 0, themes.Length - 1);
            changeTheme(doChar, doTheme, char_to_use);
        }

        void changeTheme(bool doChar = true, bool doTheme = true, CharacterItem specificChar = null)
        {
            Theme t = testTheme ? testTheme : themes[currentThemeIdx];
            StartCoroutine(setThemeAndCharacter(t, doChar, doTheme, specificChar));
        }

        /// <summary>
        /// StartCoroutine runs this body up to the yield at once, so theme and character are set in
        /// the same frame as the call.
        /// </summary>
        IEnumerator setThemeAndCharacter(Theme t, bool doChar, bool doTheme, CharacterItem specificChar)
        {
            if(doTheme)
            {
                setTheme(t);
            }
            if(doChar)
            {
                setCharacter(specificChar);
            }
            yield return null;
        }

        /// <summary>
        /// A null theme is replaced by a random unlocked one.
        /// </summary>
        public void setTheme(Theme t)
        {
            if (t == null)
            {
                t = GetRandomAvailableTheme();
            } 
            
            Debug.Log("Set theme to " + t.name);
            
            currentTheme = t;

            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < environmentContainer.childCount; i++)
            {
                Destroy(environmentContainer.GetChild(i).gameObject);
            }

            for (int i = 0; i < mainCamera.transform.childCount; i++)
            {
                Destroy(mainCamera.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < t.environmentObjects.Length; i++)
            {
                if (t.environmentObjects[i] != null)
                {
                    Instantiate(t.environmentObjects[i], environmentContainer);
                }
            }

            for (int i = 0; i < t.cameraObjects.Length; i++)
            {
                if (t.cameraObjects[i] != null)
                {
                    GameObject go = Instantiate(t.cameraObjects[i], mainCamera.transform);
                    // The prefab's world position minus the starting camera position becomes its
                    // offset under the camera, e.g. a prefab at (0,5,10) with the camera at
                    // (0,1,-10) gives local (0,4,20).
                    go.transform.localPosition = t.cameraObjects[i].transform.position - defaultCameraPosition;
                }
            }

            scoreCounter.color = t.scoreCounterColor;
            scoreCounter.GetComponent<Shadow>().effectColor = t.scoreCounterShadowColor;
            scoreCounter.GetComponent<Outline>().effectColor = t.scoreCounterShadowColor;

            scoreIndicator.color = t.scoreCounterColor;
            scoreIndicator.GetComponent<Shadow>().effectColor = t.scoreCounterShadowColor;
            scoreIndicator.GetComponent<Outline>().effectColor = t.scoreCounterShadowColor;

            // Score sprites and particles get the theme colors fully opaque, while the text above
            // keeps the theme's own alpha.
            Color scoreColor = t.scoreCounterColor;
            scoreColor.a = 1;
            Color scoreShadowColor = t.scoreCounterShadowColor;
            scoreShadowColor.a = 1;


            Color levelCompleteColor = t.levelCompleteColor;
            levelCompleteColor.a = 1;

            foreach (var sprite in scoreImages)
            {
                if (sprite != null)
                {
                    sprite.color = scoreColor;
                }
            }
            
            foreach (var particles in scoreParticles)
            {
                if (particles != null)
                {
                    particles.startColor = scoreColor;
                }
            }

            foreach (var sprite in scoreImagesShadow)
            {
                if (sprite != null)
                {
                    sprite.color = scoreShadowColor;
                }
            }

            foreach (var graphic in uiColor)
            {
                if (graphic != null)
                {
                    // Each UI graphic keeps its current alpha and only takes the theme's hue.
                    levelCompleteColor.a = graphic.color.a;
                    graphic.color = levelCompleteColor;
                }
            }
            
            if (t.skybox)
            {
                Debug.LogFormat("currentThemeIdx {2} skybox {0} theme name {1}", t.skybox.name, t.name, currentThemeIdx);
                RenderSettings.skybox = t.skybox;
                // SetColor here changes the skybox material itself, so anything else using that
                // material sees the new colors too.
                RenderSettings.skybox.SetColor("_TopColor", t.Color1);
                RenderSettings.skybox.SetColor("_BottomColor", t.Color3);
            }

            RenderSettings.fogColor = t.fogColor;
            if (t.spriteGradientMaterial != null)
            {
                // These materials belong to the theme and are shared, so recoloring them updates
                // every renderer that uses them.
                t.spriteGradientMaterial.SetColor("_TopColor", t.Color2);
                t.spriteGradientMaterial.SetColor("_BottomColor", t.Color3);
            }

            if (t.platformMaterial != null)
            {
                t.platformMaterial.SetColor("_Color1", t.PlatformColor1);
                t.platformMaterial.SetColor("_Color2", t.PlatformColor2);
            }
            
            if (FindObjectOfType<Module.Challenge.MenuChallengeBar>() != null)
                FindObjectOfType<Module.Challenge.MenuChallengeBar>().UpdateColors();

            // Refreshes environment lighting after the skybox change.
            DynamicGI.UpdateEnvironment();
        }

        /// <summary>
        /// Null falls back to the menu's selected character; if there is still none, the current
        /// player stays.
        /// </summary>
        public void setCharacter(CharacterItem character)
        {
            if (character == null)
            {
                character = CharacterMenu.instance.GetSelectedCharacter();
            }
            if (character == null) return;
            
            if (Player.Instance)
            {
                Destroy(Player.Instance.gameObject);
            }

            GameObject go = Instantiate(character.Model);
            Player.Instance = go.GetComponent<Player>();
            // Kinematic, so physics does not move the model from the pose set next.
            Player.Instance.GetComponent<Rigidbody>().isKinematic = true;
            // Instantiated without a parent, so this local position is its world position.
            Player.Instance.transform.localPosition = new Vector3(0f, 0f, -8.7f);
            Player.Instance.transform.localEulerAngles = Vector3.up * 180;
            currentChar = character;
        }
    
        public Theme getActiveTheme()
        {
            return currentTheme;
        }
        public Material getPlatformMaterial()
        {
            return currentTheme.platformMaterial;
        }

        /// <summary>
        /// Block returned by the previous call, used to avoid handing out the same block twice in a
        /// row.
        /// </summary>
        GameObject lastBlock = null;
        /// <summary>
        /// Draws random stack blocks until one differs from the last, for at most len*2+1 draws;
        /// with three blocks that is seven draws, after which a repeat is accepted. With one block
        /// that block is always returned.
        /// </summary>
        public GameObject getRandomThemeBlock()
        {
            GameObject block = null;
            int len = currentTheme.stackObjects.Length;
            if (len <= 1)
            {
                return currentTheme.stackObjects[0];
            }
            int it = len * 2;
            do
            {
                it--;
                block = currentTheme.stackObjects[Random.Range(0, len)];
            } while (it >= 0 && lastBlock == block);
            lastBlock = block;
            return block;
        }

        public int getTheme()
        {
            return currentThemeIdx;
        }

        public GameObject getDirectionBlock(int dir)
        {
            if (dir < 0)
            {
                return currentTheme.leftStackObjects[Random.Range(0, currentTheme.leftStackObjects.Length)];
            }
            else
            {
                return currentTheme.rightStackObjects[Random.Range(0, currentTheme.rightStackObjects.Length)];
            }
        }

        /// <summary>
        /// getDirectionBlock picks from both arrays, so this tells callers whether left and right
        /// both exist and have entries.
        /// </summary>
        public bool HasDirectionBlocks()
        {
            return (currentTheme.leftStackObjects != null && currentTheme.leftStackObjects.Length != 0) && (currentTheme.rightStackObjects != null && currentTheme.rightStackObjects.Length != 0);
        }

        /// <summary>
        /// Replaces each {X} with the 1-based theme index, so with currentThemeIdx 2 "Level {X}"
        /// becomes "Level 3".
        /// </summary>
        public static string ThemeString(string str)
        {
            return str.Replace("{X}", (instance.currentThemeIdx + 1).ToString());
        }

        /// <summary>
        /// Shuffles the unlocked themes by a random sort key and takes the first; null when none is
        /// unlocked.
        /// </summary>
        private Theme GetRandomAvailableTheme()
        {
            return themes.Where(t => ThemeManager.Instance.UnlockedTheme(t.ID)).OrderBy(n => Random.value).FirstOrDefault();
        }
        
        
    }
}
