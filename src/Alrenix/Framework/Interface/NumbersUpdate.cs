using Alrenix.Framework.Menu;
using Alrenix.Framework.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Framework.Interface
{
    /// <summary>
    /// Component which handles updating the text value of a UI Text element by applying an interpolation between a start and end number.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class NumbersUpdate : MonoBehaviour
    {
        /// <summary>
        /// Prefix string for the number string.
        /// </summary>
        public string prefix = string.Empty;

        /// <summary>
        /// Suffix string for the number string.
        /// </summary>
        public string suffix = string.Empty;

        /// <summary>
        /// Formatting specifier for the number string. Indicates how precise to display value.
        /// </summary>
        public string formatSpecifier = "N0";

        /// <summary>
        /// Text showing the number, and optional text showing the change.
        /// </summary>
        private Text textUI;
        /// <summary>
        /// Optional. Shows the signed change and is hidden when the close animation starts.
        /// </summary>
        public Text numberIncreaseDisplay;

        /// <summary>
        /// Amount of time (in seconds) to interpolate between numbers (defaults to 0.5 seconds).
        /// </summary>
        public float updateTime = 0.5f;

        /// <summary>
        /// Objects and animation ids used to animate the display in and out.
        /// </summary>
        public GameObject animationObject;
        public GameObject animateOutObject;
        public string animationStart;
        public string animationEnd;

        private AlrenixAnimator[] animations;
        private AlrenixAnimator animationStartAnim;
        private AlrenixAnimator animationEndAnim;
        /// <summary>
        /// Integer and float states are kept separately. floatMode selects the one Update renders,
        /// and the last SetNumber overload called sets it.
        /// </summary>
        private int currentNumber;
        private int interpolationNumber;
        private int endNumber;

        private float currentNumberF;
        private float interpolationNumberF;
        private float endNumberF;

        // unit for timer, closeTimer in second
        private float timer;
        /// <summary>
        /// 0 means no close animation is running. Update starts one only in that state.
        /// </summary>
        private float closeTimer;

        private bool floatMode = false;

        /// <summary>
        /// Makes Update render once even when current equals end; used for the instant hidden
        /// update.
        /// </summary>
        private bool forceUpdate = false;

        /// <summary>
        /// animationBusy: the count has finished and the close animation is due. animationStarted:
        /// a show cycle is running and has not closed yet.
        /// </summary>
        private bool animationBusy = false;
        private bool animationStarted = false;

        /// <summary>
        /// Set the current number as the initial number, and set the target number to the same.
        /// </summary>
        private void Start()
        {
            this.textUI = this.GetComponent<Text>();
            // When the text is not a number, the parsed value is left at 0.
            if (int.TryParse(this.textUI.text, out this.currentNumber))
            {
            }

            if (float.TryParse(this.textUI.text, out this.currentNumberF))
            {
            }

            // Start equals end, so nothing is rendered until a new target arrives. The shown value
            // is the parsed one, so the first count runs on from it.
            this.endNumber = this.currentNumber;
            this.endNumberF = this.currentNumberF;
            this.interpolationNumber = this.currentNumber;
            this.interpolationNumberF = this.currentNumberF;

            //- get animations data
            if (this.animationObject != null)
            {
                this.animations = this.animationObject.GetComponents<AlrenixAnimator>();
                foreach (AlrenixAnimator animation in this.animations)
                {
                    if (animation.animationId == this.animationStart)
                    {
                        this.animationStartAnim = animation;
                    }
                    else if (animation.animationId == this.animationEnd)
                    {
                        this.animationEndAnim = animation;
                    }
                }
            }
            if (this.animateOutObject != null)
            {
                this.animations = this.animateOutObject.GetComponents<AlrenixAnimator>();
                foreach (AlrenixAnimator animation in this.animations)
                {
                    if (animation.animationId == this.animationEnd)
                    {
                        // An end animation on animateOutObject replaces one found on
                        // animationObject.
                        this.animationEndAnim = animation;
                    }
                }
            }
        }

        /// <summary>
        /// Compute and update the interpolation between the current and final numbers.
        /// </summary>
        private void Update()
        {
            if (!this.floatMode)
            {
                if (this.currentNumber != this.endNumber || forceUpdate)
                {
                    forceUpdate = false;
                    // The lerp factor is (updateTime - timer) / updateTime. With updateTime 0.5,
                    // timer 0.2, current 100 and end 200, the factor is 0.6 and the text shows
                    // 160.
                    this.interpolationNumber = Mathf.RoundToInt(Mathf.Lerp(this.currentNumber, this.endNumber, Mathf.Max(0.0f, this.updateTime - this.timer) * (1.0f / this.updateTime)));
                    this.textUI.text = this.prefix + this.interpolationNumber.ToString(this.formatSpecifier) + this.suffix;
                }
            }
            else
            {
                if (this.currentNumberF != this.endNumberF || forceUpdate)
                {
                    forceUpdate = false;
                    this.interpolationNumberF = Mathf.Lerp(this.currentNumberF, this.endNumberF, Mathf.Max(0.0f, this.updateTime - this.timer) * (1.0f / this.updateTime));
                    this.textUI.text = this.prefix + this.interpolationNumberF.ToString(this.formatSpecifier) + this.suffix;
                }
            }
            
            // timer counts down from updateTime to 0. While it holds float.MaxValue, the factor
            // stays 0 and the start value is shown.
            if (this.timer > 0)
            {
                this.timer -= Time.deltaTime;
                if(this.timer < 0)
                {
                    this.timer = 0f;
                }
            }
            else if (this.animationObject != null && this.animationBusy && this.closeTimer == 0f)
            {
                // Runs once per cycle. A non-zero closeTimer stops it from replaying on the next
                // frames.
                this.animationEndAnim.DoAnimate();
                this.closeTimer = this.animationEndAnim.TotalDuration(true);
                if(this.numberIncreaseDisplay != null)
                {
                    this.numberIncreaseDisplay.gameObject.SetActive(false);
                }
            }
            if (this.closeTimer > 0)
            {
                this.closeTimer -= Time.deltaTime;
                if (this.closeTimer < 0)
                {
                    // Clearing both flags lets a later SetNumber play the show animation again.
                    this.animationBusy = false;
                    this.animationStarted = false;
                    this.closeTimer = 0f;
                }
            }
        }

        /// <summary>
        /// Set the target number, and re-enable this component, with delay
        /// </summary>
        /// <param name="i">Target number</param>
        public void SetNumber(int i, bool visible = true)
        {
            // Shares the coroutine with the float overload, passing isFloat false.
            StartCoroutine(SetNumberCoroutine(i, visible, false));
        }
        public void SetNumber(float i, bool visible = true)
        {
            StartCoroutine(SetNumberCoroutine(i, visible));
        }
        private IEnumerator SetNumberCoroutine(object i, bool visible = true, bool isFloat = true)
        {
            bool doAnimate = false;
            if (isFloat)
            {
                // A target equal to the current target is ignored, so repeated calls do not
                // restart animations.
                if (((float)i) == this.endNumberF)
                {
                    yield break;
                }

                this.floatMode = true;
                // Counts on from the value last shown, so changing the target mid-count does not
                // jump.
                this.currentNumberF = this.interpolationNumberF;
                this.endNumberF = ((float)i);
            }
            else
            {
                if (((int)i) == this.endNumber)
                {
                    yield break;
                    
                }
                this.floatMode = false;
                this.currentNumber = this.interpolationNumber;
                this.endNumber = (int)i;
            }

            // set numberIncreaseDisplay.text
            //- floatMode = true
            //--- endNumberF
            //--- currentNumberF
            //- floatMode = false 
            //--- endNumber
            //--- currentNumber
            if (this.numberIncreaseDisplay != null && visible)
            {
                if (isFloat)
                {
                    //cause float as double has the error for deprecition example : minus value
                    float number = (float.Parse(this.endNumberF.ToString(this.formatSpecifier)) - float.Parse(this.currentNumberF.ToString(this.formatSpecifier)));
                    string numberString = ((number > 0f) ? "+" : string.Empty) + this.prefix + number.ToString(this.formatSpecifier) + this.suffix;
                    // A positive change puts + before the prefix: prefix $ with change 5 gives
                    // +$5. A zero change keeps the old text.
                    if (number != 0f)
                    {
                        this.numberIncreaseDisplay.text = numberString;
                    }
                }
                else
                {
                    int number = (this.endNumber - this.currentNumber);
                    string numberString = ((number > 0) ? "+" : string.Empty) + this.prefix + number.ToString(this.formatSpecifier) + this.suffix;
                    if (number != 0)
                    {
                        this.numberIncreaseDisplay.text = numberString;
                    }
                }
            }

            // Holds the count at its start value until the show animation has finished.
            this.timer = float.MaxValue;
            if (this.animationObject != null && visible)
            {
                // animate animationObject to open (if any defined)

                // should wait the animation endscreen finished
                yield return new WaitForSeconds(1);
                // After the fixed one-second wait, also waits for any earlier show/close cycle to
                // end and for MenuFront to stop animating.
                yield return new WaitWhile(() => animationStarted);
                yield return new WaitWhile(() => Singleton<MenuScreenManager>.Instance.GetMenuScreen(typeof(MenuFront)).isAnimating);

                // Only the call that sets animationStarted plays the show animation and later
                // schedules the close.
                if (!this.animationStarted)
                {
                    doAnimate = true;
                    this.animationStarted = true;
                    // The duration is read before starting, so the count begins exactly when the
                    // show animation ends.
                    float delay = animationStartAnim.TotalDuration(true);
                    animationStartAnim.DoAnimate();
                    yield return new WaitForSeconds(delay);
                }
            }
            // Starts the count.
            this.timer = this.updateTime;
            if (!visible)
            {
                // A hidden update skips animation and jumps to the target on the next frame.
                forceUpdate = true;
                this.timer = 0;
            }
            if (doAnimate)
            {
                // Waits for the count to finish, then lets Update play the close animation.
                yield return new WaitForSeconds(this.updateTime);
                this.animationBusy = true;
            }
        }
    }
}
