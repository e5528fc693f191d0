/*
 * Sets an Image's fillAmount to a completion fraction each time the object is enabled: the share
 * of unlocked characters or of completed levels. The enable before Start is skipped, and Start
 * then calls OnEnable itself, so the fill is never computed before Start. Fill also waits for the
 * end of the frame before reading the managers.
 */
using System.Collections;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using Alrenix.StackJump.LevelManager;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class MainMenuButtonFill : MonoBehaviour
    {
        /// <summary>
        /// NULL leaves the fill at 0.
        /// </summary>
        public enum FillType { NULL, Characters, Levels }
        public FillType fillType;
        public Image image;
        private bool hasStarted;

        private void OnEnable()
        {
            if (hasStarted)
                StartCoroutine(Fill());
        }
		
		IEnumerator Fill()
		{
			yield return new WaitForEndOfFrame();
			float fill = 0;
            switch (fillType)
            {
                case FillType.Characters:
                    CharacterSettings cs = Framework.Utility.Singleton<CharacterManager>.Instance.CharacterSettings;
                    int count = 0;
                    for (int i = 0; i < cs.Characters.Count; i++)
                    {
                        if (Framework.Utility.Singleton<CharacterManager>.Instance.UnlockData[cs.Characters[i].ID].CharacterUnlocked)
                            count++;
                    }
                    // Float division: 3 unlocked out of 12 gives 0.25.
                    fill = count / (float)cs.Characters.Count;
                    break;
                case FillType.Levels:
                    // Completed levels over total levels across every category.
                    fill = LevelManager.LevelManager.instance.TotalGetLevelCompletedCount() / (float)LevelManager.LevelManager.instance.TotalGetLevelCount();
                    break;
            }
            image.fillAmount = fill;

        }

        // Start is called before the first frame update
        void Start()
        {
            hasStarted = true;
            OnEnable();
        }     
    }
}
