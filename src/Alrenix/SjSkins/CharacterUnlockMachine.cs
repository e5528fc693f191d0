using System.Collections;
using System.Collections.Generic;
using Alrenix.Module.Character;
using Alrenix.StackJump.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.SjSkins
{
    /// <summary>
    /// The unlocking machine: while it runs it flicks through the candidates' previews, stops on
    /// the character won, and IsActive holds until it is done. Started outside the menus (the
    /// game-end unlock) it hands back to the main menu, which then shows the unlock popup.
    /// </summary>
    public class CharacterUnlockMachine : MonoBehaviour
    {
        public static CharacterUnlockMachine Instance { get; private set; }

        public GameObject holder;
        public Image previewImage;
        public float spinTime = 1.5f;
        public float stepTime = 0.1f;
        public float showTime = 0.5f;

        public bool IsActive { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public void Play(List<CharacterItem> candidates, CharacterItem result)
        {
            IsActive = true;
            StartCoroutine(Spin(candidates, result));
        }

        IEnumerator Spin(List<CharacterItem> candidates, CharacterItem result)
        {
            holder.SetActive(true);
            int i = 0;
            for (float t = 0; t < spinTime; t += stepTime)
            {
                previewImage.sprite = candidates[i++ % candidates.Count].GetPreviewImage();
                yield return new WaitForSeconds(stepTime);
            }
            previewImage.sprite = result.GetPreviewImage();
            yield return new WaitForSeconds(showTime);
            holder.SetActive(false);
            IsActive = false;

            bool menuOpen = MainMenu.instance.isOpen || CharacterMenu.instance.IsOpen() || CharacterSelect.instance.isOn;
            if (!menuOpen)
                MainMenu.instance.Open();
        }
    }
}
