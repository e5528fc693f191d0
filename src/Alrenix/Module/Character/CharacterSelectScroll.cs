/*
 * Drag-to-scroll strip that moves its RectTransform's left offset, which holds the negated snap
 * point of the shown item. Dragging moves the offset directly, and releasing turns the last
 * pointer step into a velocity. Update then slows that velocity each frame and finally eases
 * toward the nearest snap point. Each frame it also clamps the offset to the first and last snap
 * and moves CharacterHolder so the 3D models follow the strip. SnapPoints must be filled before
 * Update runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alrenix.Module.Character;
using Alrenix.StackJump.UI;
using DG.Tweening;

namespace Alrenix.Module.Character
{
    public class CharacterSelectScroll : MonoBehaviour,
    IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>
        /// Offset the strip eases toward when not moving: always between minus the last snap point
        /// and 0.
        /// </summary>
        float destination;

        /// <summary>
        /// Pointer x at the previous drag event.
        /// </summary>
        float pos;

        /// <summary>
        /// Fling speed in pixels per second; positive moves toward later characters.
        /// </summary>
        float vel;

        RectTransform rectTransform;
        public List<float> SnapPoints;

        /// <summary>
        /// Cleared by Update once the panel's centred character equals it; the panel changes the
        /// theme only after that.
        /// </summary>
        public CharacterItem scrollTarget = null;

        void OnEnable()
        {
            enableScroll = true;
        }

        bool enableScroll = true;
        public void DisableScroll()
        {
            enableScroll = false;
            // A drag or fling under way ends; the list eases to its destination.
            isDragging = isMoving = false;
        }

        /// <summary>
        /// Returns the negated nearest snap point; on ties the first one wins. For example, with
        /// snaps 0, 400 and 900 and x -620, the distances are 620, 220 and 280, giving -400. With
        /// no snap points it returns 0.
        /// </summary>
        public float GetNearestX(float x)
        {
            float dif = 1e35f;
            float minX = 0;
            for (int i = 0; i < SnapPoints.Count; i++)
            {
                float localDifference = Mathf.Abs(0-SnapPoints[i] - x);
                if (localDifference < dif)
                {
                    dif = localDifference;
                    minX = -SnapPoints[i];
                }
            }

            return minX;
        }

        /// <summary>
        /// Same search as GetNearestX but returns the index, or -1 when there are no snap points.
        /// </summary>
        public int GetNearestID(float x)
        {
            float dif = 1e35f;
            int ID = -1;
            for (int i = 0; i < SnapPoints.Count; i++)
            {
                float localDifference = Mathf.Abs(0-SnapPoints[i] - x);
                if (localDifference < dif)
                {
                    dif = localDifference;
                    ID = i;
                }
            }

            return ID;
        }

        public void GoToCharacterID(int id, bool instant=false)
        {
            // Without instant, Update eases to this destination only once no fling is running.
            this.destination = -SnapPoints[id];

            //dont autoscroll past the first character
            if (destination > 0)
            {
                destination = 0;
            }
            else if (destination < -SnapPoints[SnapPoints.Count-1])
            {
                destination = -SnapPoints[SnapPoints.Count-1];
            }

            if (instant)
            {
                if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();
                rectTransform.offsetMin = new Vector2(this.destination, rectTransform.offsetMin.y);
            }
        }

        //isDragging indicates if the player holds the mouse key pressed, isMoving indicates if the sliding transition for
        //scrolling to an element is in progress.
        bool isDragging = false, isMoving = false;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!enableScroll) return;
            isDragging = true;
            isMoving = true;
            pos = eventData.position.x;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!enableScroll) return;
            float delta = pos - eventData.position.x;

            // The strip follows the pointer one to one.
            rectTransform.offsetMin -= new Vector2(delta, 0);

            pos = eventData.position.x;
            isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float changeX = pos - eventData.position.x;
            // Last pointer step divided by frame time. For example, 20 pixels left over 0.02
            // seconds gives 1000.
            vel = changeX/Time.deltaTime;
            isDragging = false;
        }

        void SetDestination()
        {
            destination = GetNearestX(rectTransform.offsetMin.x);
            if (destination > 0)
            {
                destination = 0;
            }
            else if (destination < -SnapPoints[SnapPoints.Count-1])
            {
                destination = -SnapPoints[SnapPoints.Count-1];
            }
        }

        public void ForceUpdate()
        {
            Update();
        }

        void Update()
        {
            if (CharacterSelect.instance.panel.GetCurrentCharacterItem() == scrollTarget)
            {
                scrollTarget = null;
            }

            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            // Out-of-range offsets snap to the nearest end and stop the fling; that frame returns
            // before the holder is moved.
            if (-rectTransform.offsetMin.x < SnapPoints[0])
            {
                rectTransform.offsetMin = new Vector2(-SnapPoints[0], rectTransform.offsetMin.y);
                vel = 0;
				return;
            }
            else if (-rectTransform.offsetMin.x > SnapPoints[SnapPoints.Count - 1])
            {
                rectTransform.offsetMin = new Vector2(-SnapPoints[SnapPoints.Count - 1], rectTransform.offsetMin.y);
                vel = 0;
				return;
            }

            if (isDragging)
            {
                // While dragging, only the models follow; no easing or snapping.
                CharacterHolder.instance.transform.position = new Vector3((rectTransform.offsetMin.x/(SnapPoints[1] - SnapPoints[0]))*3, 0, 0);

                return;
            }

            if (!isMoving)		//If not dragging the screen and not moving
            {
                // Moves 10% of the remaining gap per frame. For example, offset -300 toward -400
                // becomes -310.
                rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x * .9f + destination * .1f, rectTransform.offsetMin.y);
            }
            else
            {
                SetDestination();			//we call SetDestination to make the destination accurate

                // Each frame keeps 90% of the speed. From 1000 it falls below 100 after 22 frames,
                // and the easing phase begins.
                vel *= .9f;			//fancy transition

                if (Mathf.Abs(vel) < 100)		//scrolling end criteria
                {
                    isMoving = false;
                    SetDestination();
                }

                rectTransform.offsetMin -= new Vector2(vel * Time.deltaTime, 0);		//main scrolling, we substract the "velocity" to the
                                                                                    //shown position which makes it scroll to the left (right)
            }

            // Offset over snap spacing times 3 matches the panel's model spacing. An offset of
            // -400 with spacing 400 moves the holder to x -3, bringing the second model to where
            // the first started.
            CharacterHolder.instance.transform.position = new Vector3((rectTransform.offsetMin.x/(SnapPoints[1]-SnapPoints[0]))*3, 0, 0);
        }
    }
}
