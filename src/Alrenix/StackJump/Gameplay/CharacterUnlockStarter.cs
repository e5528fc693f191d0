/*
 * Decides what opens when a game ends. If a challenge was completed during play, a random
 * character unlock opens; otherwise the main menu opens in endless mode, or the level select in
 * any other mode.
 */
using UnityEngine;
using Alrenix.Module.Character;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;
using Alrenix.StackJump.UI;

namespace Alrenix.StackJump.Gameplay
{
	public class CharacterUnlockStarter : MonoBehaviour {
		bool OpenPrompt = false;

        // Use this for initialization
        void Start () {
            GameEventManager.Instance.Subscribe("OnChallengeCompleted", EnablePrompt);
            GameEventManager.Instance.SubscribeWithPriority("OnGameEnd", OpenEndScreen, 2);
			
		}

        private void EnablePrompt(object sender, GameEventArgs args)
        {
            OpenPrompt = true;
        }

        private void OpenEndScreen(object sender, GameEventArgs args)
        {
            if (OpenPrompt && Singleton<CharacterManager>.Instance.CanUnlockRandomCharacter())
            {
                // The flag is cleared only when an unlock happens, so a completed challenge
                // carries over to later game ends for as long as no character can be unlocked.
                OpenPrompt = false;
                Singleton<CharacterManager>.Instance.UnlockRandomCharacter(-1, true);
            }
            else if (GameManager.instance.isEndless())
            {
                MainMenu.instance.Open();
            }
            else
            {
                LevelSelectMenu.instance.OpenMenu();
            }
        }
    }
}
