/*
 * Runs the character selection menu. Start restores the saved character and random-mode flag
 * through ES2 and applies the theme, and DoCloseMenu saves both again. Opening the menu removes
 * the live player, shows the character holder and animates the camera. Buying spends currency in
 * UnlockCharacterForCurrency, then a coroutine unlocks a character, waits for the unlock machine,
 * scrolls to the new character and raises the price. The unlocked character is kept in
 * lastUnlockedCharacter, which GetSelectedCharacter hands out once in random mode and OnMenuOpen
 * clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Core;
using Alrenix.Framework.Menu;
using Alrenix.SjSkins;
using Alrenix;
using Alrenix.StackJump.UI;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using Alrenix.Framework;
using Alrenix.Framework.Stats;

namespace Alrenix.Module.Character
{


    public class CharacterSelect : MenuScreenBase
    {
        [Header("Character Select")]
        private CharacterItem lastUnlockedCharacter;
        private CharacterItem selectedCharacter;

        public CharacterItem SelectedCharacter
        {
            get { return selectedCharacter; }
            set
            {
                selectedCharacter = value;
            }
        }

        /// <summary>
        /// Kept in step with SelectRandomCharacter: the property setter pushes its value onto this
        /// switch.
        /// </summary>
        public Switch SelectRandomCharacterSwitch;
        public bool SelectRandomCharacter
        {
            get { return selectRandomCharacter; }
            set
            {
                selectRandomCharacter = value;

                // The switch is written only when its state differs from the new value, so setting
                // the same value twice leaves the switch alone.
                if (SelectRandomCharacterSwitch.isOn != value)
                {
                    SelectRandomCharacterSwitch.isOn = value;
                }
                if (selectRandomCharacter && !value)
                {
                    SelectedCharacter = panel.GetCurrentCharacterItem();
                    ThemeBuilder.instance.handleTheme(false, true);
                }
            }
        }
        /// <summary>
        /// Backing field for SelectRandomCharacter; the RefreshCharacter and GetSelectedCharacter
        /// branches depend on it.
        /// </summary>
        private bool selectRandomCharacter;
        public GameObject CharacterBuyButton;
        public Text CharacterBuyText;
        public RecolorObject[]ButtonRecolors;
        public AlrenixAnimator CharacterBuyAnimation;
        public bool isOn;
        public CharacterSelectPanel panel;
        public CharacterSelectScroll scroll;
        [System.Serializable]
        public struct RecolorObject
        {
            public Graphic graphic;
            public bool activeColorTheme;
            public Color activeColor;
            public Color inactiveColor;
        }
        public Text characterUnlockedText;

        /// <summary>
        /// Static access point, assigned in Awake; if several instances exist, the last one to wake
        /// wins.
        /// </summary>
        public static CharacterSelect instance;

        void Awake()
        {
            instance = this;
            // Awake only clears the selection; Start fills it in later from saved data or the
            // first default character.
            SelectedCharacter = null;
        }

        void Start()
        {
            DoStart();
            // With no saved flag, random mode is on by default.
            if (ES2.Exists("SelectedCharacterRandom"))
            {
                SelectRandomCharacter = ES2.Load<bool>("SelectedCharacterRandom");
            } else
            {
                SelectRandomCharacter = true;
            }
            // Falls back to the ID of the first default character when no selection has been
            // saved.
            int selectedID = CharacterManager.Instance.CharacterSettings.DefaultCharacters[0].ID; //first ID
            if(ES2.Exists("SelectedCharacter"))
            {
                selectedID = ES2.Load<int>("SelectedCharacter");
            }
            SelectedCharacter = CharacterManager.Instance.CharacterSettings.GetCharacterFromID(selectedID);
            // Applies the theme for the restored character. This needs CharacterManager to be
            // ready by Start.
            ThemeBuilder.instance.handleTheme(true, true, SelectedCharacter);

            if((CharacterBuyText != null))
            {
                CharacterBuyText.text = CharacterManager.Instance.CharacterBuyCost.ToString();
            }
        }
        /// <summary>
        /// Cooldown for the buy button, in seconds. Update counts it down while it is not negative,
        /// and UnlockCharacterForCurrency ignores presses while it is above zero. After a purchase
        /// sets it to 3, a press about 1 second later sees roughly 2 and does nothing.
        /// </summary>
        float buyButtonDelay = 0f;
        void Update()
        {
            if (buyButtonDelay >= 0) buyButtonDelay -= Time.deltaTime;
        }
        protected override void OnMenuOpen()
        {
            if (Player.Instance != null && Player.Instance.gameObject != null)
            {
                // The gameplay player object is destroyed and its static reference cleared, so no
                // player is left running while the menu is open.
                Destroy(Player.Instance.gameObject);
            }
            Player.Instance = null;
            // Drops any pending unlocked character so it is not handed out by a later
            // GetSelectedCharacter call.
            lastUnlockedCharacter = null;
            CharacterHolder.instance.gameObject.SetActive(true);
            SetCharacterBuyButtonState();
            // set camera to animation
            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toCharacterSelect");
            isOn = true;
            if(CharacterBuyButton != null) CharacterBuyButton.transform.localEulerAngles = Vector3.zero;
            // The swoosh sound plays 0.05 seconds after opening, through Invoke by method name.
            Invoke("PlayDelayed", 0.05f);
            UpdateAmountUnlockedText();
            CharacterSelectPanel.Instance.OnMenuOpen();
        }
        void PlayDelayed() {
            AudioController.Instance.PlaySound("menuSwoosh");
        }
        public void DoCloseMenu()
        {
            // Reads SelectedCharacter.ID, so a character must be selected before the menu closes.
            ES2.Save(SelectedCharacter.ID, "SelectedCharacter");
            ES2.Save(SelectRandomCharacter, "SelectedCharacterRandom");
            scroll.DisableScroll();
            CharacterHolder.instance.gameObject.SetActive(false);
            CloseMenu();
            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toMainMenu");
            isOn = false;
            StartCoroutine(panel.UpdateChallengeDescription(null, false));
            RefreshCharacter();
        }
        /// <summary>
        /// In random mode, adopts the character the ThemeBuilder currently shows as the selection
        /// and snaps the scroll to its position in the panel.
        /// </summary>
        public void RefreshCharacter()
        {
            if (ThemeBuilder.instance && ThemeBuilder.instance.currentChar != null && SelectRandomCharacter)
            {
                selectedCharacter = ThemeBuilder.instance.currentChar;
                scroll.GoToCharacterID(panel.GetCharacterArrayPos(selectedCharacter), true);
            }
        }

        /// <summary>
        /// In random mode this gives the character unlocked since the menu last opened, exactly
        /// once, and null after that. Otherwise it gives the chosen character, falling back to the
        /// first default one.
        /// </summary>
        public CharacterItem GetSelectedCharacter()
        {
            //NOTE: changed the logic, only new character is return, no memory of last played
            if (SelectRandomCharacter)
            {
                if (lastUnlockedCharacter != null)
                {
                    var val = lastUnlockedCharacter;
                    lastUnlockedCharacter = null;
                    return val;
                }
                return null;
            }
            
            if (SelectedCharacter == null)
            {
                SelectedCharacter = CharacterManager.Instance.CharacterSettings.DefaultCharacters[0];
            }
            return SelectedCharacter;
        }

        /// <summary>
        /// With more than one unlocked character, it rerolls until the pick differs from
        /// SelectedCharacter. With exactly one, that one is returned even if it is already
        /// selected.
        /// </summary>
        public CharacterItem GetRandomCharacter()
        {
            var unlockedChars = CharacterManager.Instance.GetUnlockedCharacters();
            if (unlockedChars.Length > 1)
            {
                // don't choose the same, unless the same is the only one
                CharacterItem candidate;
                do
                {
                    candidate = unlockedChars[Random.Range(0, unlockedChars.Length)];
                } while (candidate == SelectedCharacter);
                return candidate;
            }
            else
            {
                return unlockedChars[Random.Range(0, unlockedChars.Length)];
            }
        }

        public void ToggleRandomCharacter(bool setting)
        {
            Debug.Log("Random character set: "+setting);
            SelectRandomCharacter = setting;
        }

        /// <summary>
        /// Both conditions must hold: a character is still left to unlock, and the TotalCurrency
        /// stat can cover the current price.
        /// </summary>
        public bool CanAffordCharacterBuy()
        {
            var stat = StatManager.Instance.GetStatFromName("TotalCurrency");

            if(CharacterManager.Instance.CanUnlockRandomCharacter() && stat.CanSpendCurrency(CharacterManager.Instance.CharacterBuyCost))
            {
                return true;
            }

            return false;
        }

        public void UnlockCharacterForCurrency()
        {
            if (buyButtonDelay > 0) return;
            buyButtonDelay = 3;

            var stat = StatManager.Instance.GetStatFromName("TotalCurrency");
            // The balance is read before spending, so the log lines report the amount held before
            // the purchase.
            int stat_val = stat.value.GetValue<int>();

            if (CharacterManager.Instance.CanUnlockRandomCharacter())
            {
                // TrySpendCurrency deducts the price only when it succeeds; a failure leaves the
                // currency as it was.
                if (!stat.TrySpendCurrency(CharacterManager.Instance.CharacterBuyCost))
                {
                    Debug.Log("Could not unlock character; player has too little currency: required " + CharacterManager.Instance.CharacterBuyCost + ", available " + (stat_val));
                }
                else
                {
                    //IF CAN SPEND
                    Debug.Log("Sufficient currency to buy character: required " + CharacterManager.Instance.CharacterBuyCost + ", available " + (stat_val));
                    Debug.Log("Bought character; currency now available is "+ stat.value.GetValue<int>());
                    StartCoroutine(UnlockCharacterCoroutine());
                }
            }
            else
            {
                Debug.Log("Could not unlock character; no characters to unlock!");
            }

        }
        /// <summary>
        /// Input on this screen is blocked while the unlock machine plays, and the price change and
        /// unlock event happen only after the wait. If no character comes back, those steps are
        /// skipped, but the one-shot field, the counter text and the button state are still
        /// updated.
        /// </summary>
        IEnumerator UnlockCharacterCoroutine()
        {
            CharacterItem unlockChar = CharacterManager.Instance.UnlockRandomCharacter(-1, true);

            if (unlockChar != null)
            {
                AudioController.Instance.PlaySound("characterUnlocking");
                GetComponent<CanvasGroup>().interactable = false;
                // Wait until the machine animation is done
                yield return new WaitWhile(() => CharacterUnlockMachine.Instance.IsActive);


                // The scroll jumps to the new character's array position, and scrollTarget is set
                // to it.
                scroll.GoToCharacterID(panel.GetCharacterArrayPos(unlockChar),false);
                scroll.scrollTarget = unlockChar;


                //increment character cost
                CharacterManager.Instance.CharacterBuyCost += CharacterManager.Instance.CharacterSettings.PriceItem.GetPrice("IncreasePrice");
                CharacterManager.Instance.CharacterBuyCost = Mathf.Min(CharacterManager.Instance.CharacterBuyCost, CharacterManager.Instance.CharacterSettings.PriceItem.GetPrice("MaxPrice"));
                CharacterBuyText.text = CharacterManager.Instance.CharacterBuyCost.ToString(); // update text

                //fire event
                GameEventManager.Instance.Notify("OnCharacterUnlock", new GameEventArgs(1));
                GetComponent<CanvasGroup>().interactable = true;
            }
            // Stores the unlock result, which may be null, for GetSelectedCharacter to hand out
            // once.
            lastUnlockedCharacter = unlockChar;
            UpdateAmountUnlockedText();
            SetCharacterBuyButtonState();

        }

        /// <summary>
        /// Hides the buy button when nothing is left to unlock. Otherwise it shows the button,
        /// enables it only when the price is affordable, and either runs its animation or finishes,
        /// stops and resets it.
        /// </summary>
        void SetCharacterBuyButtonState()
        {
            if(CharacterBuyButton == null)
            {
                return;
            }
            if (CharacterManager.Instance.CanUnlockRandomCharacter())
            {
                bool affordable = CanAffordCharacterBuy();
                CharacterBuyButton.GetComponent<Button>().interactable = affordable;
                CharacterBuyButton.SetActive(true);
                if (affordable)
                {
                    CharacterBuyAnimation.DoAnimate();
            
                }
                else
                {
                    CharacterBuyAnimation.FinishAnimation(CharacterBuyAnimation.animationWrapper,false);
                    CharacterBuyAnimation.StopAnimation();
                    CharacterBuyAnimation.ResetAnimation(CharacterBuyAnimation.animationWrapper);
                }
                //change buy button colors
                for (int i = 0; i < ButtonRecolors.Length; i++)
                {
                    // An affordable button uses the active theme's levelCompleteColor for entries
                    // flagged activeColorTheme and activeColor for the rest. An unaffordable
                    // button uses inactiveColor for every entry.
                    ButtonRecolors[i].graphic.color = affordable ? ButtonRecolors[i].activeColorTheme ? ThemeBuilder.instance.getActiveTheme().levelCompleteColor : ButtonRecolors[i].activeColor : ButtonRecolors[i].inactiveColor;
                }
            }
            else
            {
                CharacterBuyButton.SetActive(false);
            }
        }

        void UpdateAmountUnlockedText()
        {
            characterUnlockedText.text = GetUnlockRateText();
        }

        /// <summary>
        /// Builds a counter such as 3/10 from the unlocked and unlockable totals.
        /// </summary>
        public string GetUnlockRateText()
        {
            var unlocked_count = CharacterManager.Instance.GetUnlockedCount(true);
            var total_count = CharacterManager.Instance.GetUnlockableTotal(true);
            return unlocked_count.ToString() + "/" + total_count.ToString();
            
        }

    }
}
