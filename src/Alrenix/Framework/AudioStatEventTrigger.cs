/*
 * Subscribes to a named stat event on the GameEventManager and plays one sound when the change is
 * positive and another when it is not.
 */
using UnityEngine;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;

namespace Alrenix.Framework
{
    public class AudioStatEventTrigger : MonoBehaviour
    {
        public string statEventName = "UpdateCurrency";
        public string positiveSound = "CurrencyReward", negativeSound = "CurrencyRemove";


        // Use this for initialization
        void Start()
        {
            SingletonClass<GameEventManager>.Instance.Subscribe(statEventName, StatEventEndpoint);
        }

        void OnDestroy()
        {
            // The manager outlives this object, so the handler leaves it with this object.
            if (SingletonClass<GameEventManager>.InstanceExists())
            {
                SingletonClass<GameEventManager>.Instance.Unsubscribe(statEventName, StatEventEndpoint);
            }
        }

        /// <summary>
        /// The first argument is unboxed as int, so it must be a boxed int. Zero counts as not
        /// positive, so a change of 0 plays negativeSound.
        /// </summary>
        void StatEventEndpoint(object sender, GameEventArgs args)
        {
            if ((int)args.GetArg(0) > 0)
            {
                // An empty sound name plays nothing, so either direction can be silenced.
                if (positiveSound.Length > 0)
                {
                    AudioController.Play(positiveSound);
                }
            }
            else
            {
                if (negativeSound.Length > 0)
                {
                    AudioController.Play(negativeSound);
                }
            }
        }
    }
}
