/*
 * Asset, made from the asset menu, that holds a list of event names set in the inspector and reads
 * them back as an array that is never null.
 */
using UnityEngine;

namespace Alrenix.Framework.Events
{
    [CreateAssetMenu(fileName = "EventData", menuName = "Event Data")]
    public class EventData : ScriptableObject
    {
        [SerializeField]
        private string[] eventNames;

        public string[] GetEventNames()
        {
            if (this.eventNames == null)
            {
                return new string[0];
            }
            else
            {
                // The stored array itself is returned, so edits to it change the asset's list.
                return this.eventNames;
            }
        }

    }
}
