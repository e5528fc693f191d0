using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Module.Character
{
    /// <summary>
    /// One entry of the character carousel: CharacterSelectPanel fills it with the character's
    /// name, requirement value, preview, spawned model, like panel and description, then calls Init.
    /// </summary>
    public class CharacterPanelItem : MonoBehaviour
    {
        public string charName;
        public int unlockValue;
        public Image Image;
        public GameObject Model;
        public GameObject LikePanel;
        public Localize description;
        public Text nameText;

        /// <summary>
        /// Names the entry after its character and shows the name on its label, with the
        /// requirement's target value while the character is locked behind one.
        /// </summary>
        public void Init()
        {
            gameObject.name = charName;
            nameText.text = unlockValue > 0 ? charName + " " + unlockValue : charName;
        }
    }
}
