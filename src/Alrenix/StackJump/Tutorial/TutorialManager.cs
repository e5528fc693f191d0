/*
 * Shows the character tutorial screens one after another, once per save. It asks to show them when
 * the menu opens, loads the shown flag in Start and saves it in OnDestroy. Each screen takes over
 * its tutorial button: the button is moved under the screen and its click listeners are swapped
 * for ButtonPressed, which restores them, replays the button's own action, hides the screen and
 * opens the next one after timeBetweenScreens.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Alrenix.Module.Character;
using Alrenix.StackJump.UI;
using System.Collections;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;

namespace Alrenix.StackJump.Tutorial
{
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager instance;
        
        /// <summary>
        /// Save key for the shown flag.
        /// </summary>
        private static string characterTutorialShown = "CharacterTutorialShown";

        public float timeBetweenScreens = 2f;

        public TutorialScreen[] characterTutorials;

        private Button currentActiveButton;
        private Transform buttonOldTransform;
        private int currentScreen;
     
        private Image currentImage;
        private Material currentMaterial;

        /// <summary>
        /// Original click listeners of the current button, held while ButtonPressed is installed in
        /// their place.
        /// </summary>
        private Button.ButtonClickedEvent buttonEvents;

        private bool tutorialShown;
        /// <summary>
        /// False until Load runs, so a menu event before Start cannot open the tutorial with an
        /// unread flag.
        /// </summary>
        private bool loaded;

        void Awake()
        {
            instance = this;
            GameEventManager.Instance.Subscribe("OnMenuOpened", OnMenuOpened);
        }

        void OnMenuOpened(object sender, GameEventArgs args)
        {
            TryShowCharacterTutorial();
        }

        void Start()
        {
            Load();
        }

        void OnDestroy()
        {
            GameEventManager.Instance.Unsubscribe("OnMenuOpened", OnMenuOpened);
            Save();
        }

        void ProgressCharacterTutorial()
        {
            characterTutorials[currentScreen].screen.SetActive(true);
            
            buttonOldTransform = characterTutorials[currentScreen].tutorialButton.transform.parent;
            // The old parent is kept so ButtonPressed can put the button back.
            characterTutorials[currentScreen].tutorialButton.transform.parent = characterTutorials[currentScreen].screen.transform;

            buttonEvents = characterTutorials[currentScreen].tutorialButton.onClick;
            characterTutorials[currentScreen].tutorialButton.onClick = new Button.ButtonClickedEvent();
            characterTutorials[currentScreen].tutorialButton.onClick.AddListener(ButtonPressed);
            
            currentImage = characterTutorials[currentScreen].screen.GetComponent<Image>();
            currentMaterial = currentImage.material;
            // Material color follows the Image color here and in each LateUpdate, so color tweens
            // on the Image also reach the material.
            currentMaterial.color = currentImage.color;

            // Set on the first screen already, so later menu openings do not restart the tutorial.
            tutorialShown = true;
        }

        public void TryShowCharacterTutorial()
        {
            // All four must hold: a random character can be unlocked, it is affordable, the save
            // is loaded and the tutorial was not shown.
            if (CharacterManager.Instance.CanUnlockRandomCharacter() && CharacterSelect.instance.CanAffordCharacterBuy() && loaded && tutorialShown == false)
            {
                MainMenu.instance.SetChallengeExpanded(false);
                Invoke("ProgressCharacterTutorial", 0.01f);
    
            }
        }

        void LateUpdate()
        {
            if (currentImage != null)
            {
                currentMaterial.color = currentImage.color;
            }
            
            // Return asks for the tutorial as opening the menu does, so it shows only when it may.
            if(Input.GetKeyDown(KeyCode.Return))
            {
                TryShowCharacterTutorial();
            }
        }

        void ButtonPressed()
        {
            characterTutorials[currentScreen].tutorialButton.onClick = buttonEvents;
            characterTutorials[currentScreen].tutorialButton.transform.parent = buttonOldTransform;
            // Invoking the restored listeners makes the tap perform the button's usual action as
            // well.
            characterTutorials[currentScreen].tutorialButton.onClick.Invoke();

            DOTween.PlayBackwards("OpenCharacterTutorial");
            // The screen is destroyed 0.9 seconds later, leaving time for the backward tween.
            StartCoroutine(DestroyLate(characterTutorials[currentScreen].screen));

            StartCoroutine(OpenNextTurialScreenDelayed());
        }

        IEnumerator OpenNextTurialScreenDelayed()
        {
            yield return new WaitForSeconds(timeBetweenScreens);
            currentScreen++;
            // Cleared so LateUpdate stops syncing the old screen's material; with no screens left
            // the sequence ends here.
            currentImage = null;
            if (currentScreen < characterTutorials.Length)
            {
                ProgressCharacterTutorial();
            }
        }

        IEnumerator DestroyLate(GameObject screenParent)
        {
            yield return new WaitForSeconds(0.9f);
            Destroy(screenParent);
        }

        void Save()
        {
            SaveManager.Save(tutorialShown, characterTutorialShown);
        }

        void Load()
        {
            if (SaveManager.Exists(characterTutorialShown))
            {
                tutorialShown = SaveManager.Load<bool>(characterTutorialShown);
            }
            else
            {
                tutorialShown = false;
            }
            loaded = true;
        }
    }
}
