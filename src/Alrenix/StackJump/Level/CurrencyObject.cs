/*
 * Collectible pickup that hides its children while it sits more than ChunksManager's
 * disableRenderingAbovePlayerY above the player, matching how ChunksManager hides blocks. When the
 * player touches it during a run, it plays its particle effect, adds one to the player's currency,
 * sends an OnCurrencyPickup event and removes itself.
 */
using Alrenix.Framework.Events;
using Alrenix.StackJump.Gameplay;
using UnityEngine;

namespace Alrenix.StackJump.Level{
    public class CurrencyObject : MonoBehaviour {

        public ParticleSystem ps;
        bool once = false;

    private bool visible = true;
    private bool wasVisible = true;


    void Update(){

        if( !GameManager.instance.gameStarted ){
            return;
        }

        // The previous state is kept so children are switched only when visibility flips, not on
        // every frame.
        wasVisible = visible;

        float y = transform.position.y;
        visible = y < Player.Instance.transform.position.y + ChunksManager.instance.disableRenderingAbovePlayerY;
        

        if (wasVisible != visible && Player.Instance.canUpdate)
        {
            // Turn on/off all children
            if (visible)
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(true);
                }

            }else
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

    }



    void OnTriggerEnter(Collider coll){
            if( coll.transform == Player.Instance.transform && !once && GameManager.instance.gameStarted ){
                // Guards against a second trigger in the same frame, since Destroy only takes
                // effect at frame end.
                once = true;
                // Detached first so the effect keeps playing after this object is destroyed below,
                // and is removed on its own after its duration.
                ps.transform.parent = null;
				ps.Play ();
				Destroy(ps.gameObject, ps.duration);
                AudioController.Play("CurrencyPickup");
                Player.Instance.currencyCount++;
                GameEventManager.Instance.Notify("OnCurrencyPickup", new Framework.Events.GameEventArgs(1));
				Destroy(gameObject);
			}
        }
    }
}
