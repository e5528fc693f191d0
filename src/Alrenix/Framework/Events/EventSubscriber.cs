/*
 * Inspector-driven listener: on Start it subscribes to the named event on the GameEventManager,
 * invokes the configured UnityEvent on each notification, and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Alrenix.Framework.Events
{
    public class EventSubscriber : MonoBehaviour
    {

        #region Inspector Members
        [SerializeField]
        private string eventName;
        [SerializeField]
        private UnityEvent onEvent;
        #endregion

        #region Unity Methods
        void Start()
        {
            // Notifications sent before this component's Start are not received; the manager
            // creates the channel if the name is new.
            GameEventManager.Instance.Subscribe(this.eventName, this.OnEvent);
        }

        void Update()
        {

        }

        void OnDestroy()
        {
            //event double destroy at game exiting
            //because OnDestroy() can reach singular InstanceExists() while it is still exist
            if (GameEventManager.InstanceExists())
            {
                // A new delegate for the same method and instance compares equal to the one given
                // at Start, so this removes it.
                GameEventManager.Instance.Unsubscribe(this.eventName, this.OnEvent);
            }
        }

        #endregion

        private void OnEvent(object sender, GameEventArgs args)
        {
            this.onEvent.Invoke();
        }

    }
}
