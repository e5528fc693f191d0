/*
 * Displays the player's currency total on a Text component and pulses an animator when the total
 * changes. It keeps its own running value: pickup events add their amount to it, and update events
 * reload it from the "TotalCurrency" stat.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class CurrencyCounter : MonoBehaviour
    {
        public static CurrencyCounter Instance;
        private Text _text;

        private Text text
        {
            // Looks up the Text component once and caches it.
            get { return _text ? _text : _text = GetComponent<Text>(); }
        }

        /// <summary>
        /// While set, both handlers ignore their events, so pickups made meanwhile are not added
        /// until an update event reloads the stat.
        /// </summary>
        [HideInInspector]
        public bool BlockUpdate;

        public Alrenix.Framework.AlrenixAnimator Animation;

        void Start()
        {
            Instance = this;
            GameEventManager.Instance.Subscribe("OnCurrencyPickup", OnUpdateAdditive);
            GameEventManager.Instance.Subscribe("UpdateCurrency", OnUpdate);

            // Shows the stored balance at start; stat is taken first, so this first update does
            // not animate.
            stat = StatManager.Instance.GetStatValue("TotalCurrency").GetValue<int>();
            OnUpdate(null, null);
        }

        void OnDestroy()
        {
            GameEventManager.Instance.Unsubscribe("OnCurrencyPickup", OnUpdateAdditive);
            GameEventManager.Instance.Unsubscribe("UpdateCurrency", OnUpdate);
        }

        int stat;

        private void OnUpdateAdditive(object sender, GameEventArgs args)
        {
            if (!BlockUpdate)
            {
                // The first argument must be a boxed int holding the amount; e.g. a displayed 120
                // plus a pickup of 5 shows 125.
                int val = (int)args.GetArg(0);
                stat += val;
                text.text = stat.ToString();

                Debug.Log("Currency ticker set to " + stat);

                // No pulse in the first second of play or for a zero amount.
                if (Time.time >= 1 && val != 0)
                {
                    Animation.transform.localScale = Vector3.one;
                    Animation.DoAnimate();
                }
            }
        }

        private void OnUpdate(object sender, GameEventArgs args)
        {
            if (!BlockUpdate)
            {
                int previousStat = stat;
                stat = StatManager.Instance.GetStatValue("TotalCurrency").GetValue<int>();
                text.text = stat.ToString();

                Debug.Log("Currency ticker set to " + stat);

                // Pulses only when the reloaded total differs from the one shown.
                if (Time.time >= 1 && stat != previousStat)
                {
                    Animation.transform.localScale = Vector3.one;
                    Animation.DoAnimate();
                }
            }
        }


    }
}
