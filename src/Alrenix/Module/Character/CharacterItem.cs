using UnityEngine;
using I2.Loc;

namespace Alrenix.Module.Character
{
    /// <summary>
    /// One character asset: its ID, name, category (also the ID of its theme), the model prefab
    /// carrying a Player, the stat requirement that unlocks it and its preview sprites.
    /// </summary>
    [CreateAssetMenu(fileName = "Character", menuName = "Alrenix Template/Character")]
    public class CharacterItem : ScriptableObject
    {
        public int ID;
        public string Name;
        public int CategoryInt;
        public GameObject Model;

        [Header("Unlock requirement")]
        public bool UnlockRequirement;
        public string Statistic;
        public int Value;
        public string DescriptionTermData;

        [Header("Preview")]
        public Sprite PreviewImage;
        public Sprite PreviewLockedImage;

        public CharacterSettings CharacterSettings;

        /// <summary>
        /// Falls back to the settings' default preview when the character has none.
        /// </summary>
        public Sprite GetPreviewImage()
        {
            return PreviewImage != null ? PreviewImage : CharacterSettings.DefaultPreviewImage;
        }

        /// <summary>
        /// Without a locked sprite the normal preview is used; callers tint it as a silhouette.
        /// </summary>
        public Sprite GetPreviewLockedImage()
        {
            return PreviewLockedImage != null ? PreviewLockedImage : GetPreviewImage();
        }

        /// <summary>
        /// The requirement text of a locked character.
        /// </summary>
        public void SetUnlockDescription1(ref Localize localize)
        {
            localize.SetTerm(DescriptionTermData);
        }

        /// <summary>
        /// The text of the unlock popup: the character's name.
        /// </summary>
        public void SetUnlockDescription2(ref Localize localize)
        {
            localize.SetTerm(Name);
        }
    }
}
