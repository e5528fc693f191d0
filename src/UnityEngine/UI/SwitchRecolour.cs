/*
 * Drives a Switch from pointer input: a tap toggles it, and a horizontal drag past swipeDistance
 * from the press point turns it on (rightward) or off (leftward). Each change goes through
 * ValueChanged, which sets switchObject.isOn and fades switchObject.graphic between the two
 * PanelColor entries in a tagged MEC coroutine, while an AudioToggleTrigger on the same object
 * plays the matching sound. isDragging links the drag and pointer-up handlers, so once a drag has
 * run past minDragTime, releasing it does not also count as a tap. FixedUpdate repaints the
 * graphic once whenever hasChanged is cleared.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.EventSystems;


namespace UnityEngine.UI
{
    public class SwitchRecolour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
    {
        public Switch switchObject;

        [Range(0f, 1f)]
        public float leftAlphaValue;
        public float swipeDistance;
        [HideInInspector]
        public bool hasChanged;

        private float startPosX;
        private bool isDragging;

        private float minDragTime;
        private float curDragTime = 0.0f;

        private void Start()
        {
        }

        private void FixedUpdate()
        {
            // Paints the resting colour only once per clear of hasChanged, so NewTheme can force
            // one repaint without this running every physics step.
            if (!hasChanged)
            {
                hasChanged = true;
                if (switchObject.isOn)
                    switchObject.graphic.color = switchObject.PanelColor[0];
                else
                    switchObject.graphic.color = switchObject.PanelColor[1];
            }
        }

        private void NewTheme()
        {
            hasChanged = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            startPosX = eventData.pressPosition.x;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The drag only counts as a drag once it has lasted minDragTime; before that, a
            // release still toggles as a tap.
            if(curDragTime < minDragTime)
            {
                curDragTime += Time.deltaTime;
            }
            else
            {
                isDragging = true;
            }
            
            // A swipe right past swipeDistance turns the switch on, one left past it turns it off.
            if (eventData.position.x > startPosX + swipeDistance)
            {
                // With startPosX 100 and swipeDistance 50, x above 150 turns it on and x below 50
                // turns it off. The state check stops repeated events during one drag from
                // replaying the change and sound.
                if (!switchObject.isOn)
                {
                    ValueChanged(true);
                    GetComponent<Alrenix.Framework.AudioToggleTrigger>().PlaySound(true);
                }
            }
            else if (eventData.position.x < startPosX - swipeDistance && switchObject.isOn)
            {
                ValueChanged(false);
                GetComponent<Alrenix.Framework.AudioToggleTrigger>().PlaySound(false);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!isDragging)
            {
                ValueChanged(!switchObject.isOn);
                // The sound is chosen from isOn after ValueChanged has already flipped it.
                GetComponent<Alrenix.Framework.AudioToggleTrigger>().PlaySound(switchObject.isOn);
            }
            // Cleared on every release so the next press starts out as a tap.
            isDragging = false;
        }

        public void ValueChanged(bool newValue)
        {
            switchObject.isOn = newValue;

            // Stops any fade still running so two coroutines never write the colour at once after
            // a quick second toggle.
            Timing.KillCoroutines("Recolour");

            Timing.RunCoroutine
            (
                DoRecolour
                (
                    switchObject.PanelColor[newValue ? 1 : 0],
                    switchObject.PanelColor[newValue ? 0 : 1]
                ),
                Segment.Update,
                "Recolour"
            );
        }

        IEnumerator<float> DoRecolour(Color startColor, Color endColor)
        {
            float completion = 0f;

            // About ten steps of 0.1, 0.01 seconds apart; float rounding can end the loop short of
            // 1, so the final colour is set after it.
            while (completion <= 1f)
            {
                switchObject.graphic.color = Color.Lerp(startColor, endColor, completion);
                completion += 0.1f;

                yield return Timing.WaitForSeconds(0.01f);
            }

            switchObject.graphic.color = endColor;
        }
    }
}
