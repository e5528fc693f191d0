/*
 * On Start, shows the name of character category id in this object's Text, which the text property
 * fetches once and caches.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alrenix.Module.Character;
using Alrenix.Framework.Utility;

namespace Alrenix.StackJump.UI
{
    public class CategoryTitle : MonoBehaviour
    {
        public int id;
        private Text _text;
        
        Text text
        {
            get
            {
                return _text != null ? _text : (_text = GetComponent<Text>());
            }
        }

        void Start()
        {
            text.text = CharacterManager.Instance.CharacterSettings.Categories[id].Name;
        }
    }
}
