/*
 * Drives a horizontally scrolling level-category picker. Each frame Update finds the scroll
 * breakpoint nearest the content's x position, eases the content toward it once the fling slows,
 * and calls OnSectionChange when the page changes, so the title, completed counter, theme and
 * pagination dots follow. The arrows and Goto set fixedTarget, which overrides the nearest
 * breakpoint until the content reaches it. OpenMenu and CloseMenu play the AlrenixAnimator set
 * forwards or backwards. Closing blocks raycasts and deactivates the content only after the
 * longest animation plus a short margin.
 */
using Alrenix.Framework.Events;
using Alrenix.StackJump.LevelManager;
using Alrenix.StackJump.Themes;
using UnityEngine;
using UnityEngine.UI;
using Alrenix.StackJump.Gameplay;
using Alrenix.Framework;
using System;
using Alrenix.Framework.Utility;
using System.Collections;
using Voodoo.Sauce.Internal.CrossPromo.Models;

namespace Alrenix.StackJump.UI {
	using System.Collections.Generic;

	public class LevelSelectMenu : MonoBehaviour {

		/// <summary>
		/// Set in Awake to the last menu to wake; other code reaches the menu through it.
		/// </summary>
		public static LevelSelectMenu instance;

		public Transform content;
		public AlrenixAnimator[] animations;

		//Data for scrolling	
		public ScrollRect scroll;
		/// <summary>
		/// Compared with the absolute horizontal scroll velocity; above it, the fling runs freely.
		/// </summary>
		[Tooltip("If horizontal scrolling speed goes below this number, start snapping")]
		public float SnapWhenSpeedBelow = 750.0f;
		/// <summary>
		/// Used as a per-frame lerp weight: with 0.1, each frame covers a tenth of the remaining
		/// distance and keeps 90% of the velocity.
		/// </summary>
		[Tooltip("Snap speed - the closer the value is to 1, the faster it will home in on the snap target. Must be between 0 and 1")]
		public float SnapRate = .1f;
		/// <summary>
		/// Content anchoredPosition.x values, one per page, indexed like the level categories in
		/// OnSectionChange.
		/// </summary>
		public float[] scrollBreakpoints;
		public I2.Loc.Localize levelTitle;
		public Text levelCounter;
		public Transform[] EnableOnLevelStart;
		public Transform leftArrow;
		public Transform rightArrow;
		/// <summary>
		/// True while a delayed InvokeDisableLeft is pending, so the hide animation and Invoke
		/// start only once.
		/// </summary>
		bool isInvokingLeft;
		bool isInvokingRight;

		public Image[] PaginationDots;
		public Sprite PaginationIncomplete;
		public Sprite PaginationComplete;

		public CanvasGroup canvasGroup;
		/// <summary>
		/// Index of the breakpoint being snapped to; -1 until the first Update, and OnSectionChange
		/// ignores -1.
		/// </summary>
		public int nearest = -1;
		/// <summary>
		/// Breakpoint requested by the arrows or Goto; -1 means free scrolling.
		/// </summary>
		public int fixedTarget = -1;

		public Button closeButton;

		/// <summary>
		/// Fixed page count for the arrows and pagination dots; PaginationDots needs at least this
		/// many entries.
		/// </summary>
		int pageCount = 4;
		/// <summary>
		/// Counts CloseMenu calls; only logged.
		/// </summary>
		int count = 0;

		void Awake () {

			instance = this;

			GameEventManager.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
		}

		/// <summary>
		/// Claims the back button at priority 1 only while the close button is visible, so a back
		/// press closes the menu the same way a tap would.
		/// </summary>
		void OnAndroidBackButton(object sender, GameEventArgs args)
		{
			if (closeButton.gameObject.activeInHierarchy)
            {
				BackButton.SetPriority(1, OnAndroidBackButtonConfirmed);
			}
		}

		void OnAndroidBackButtonConfirmed(object sender, GameEventArgs args)
        {
			closeButton.onClick.Invoke();
		}

		void Update () {
			if (!content.gameObject.activeInHierarchy)
				return;

			float currentClosest = float.MaxValue;
			float closestPoint = 0;
			Vector2 currentPosition = scroll.content.anchoredPosition;
			float currentX = currentPosition.x;
			int prevNearest = nearest;
			int i;
			// Linear search for the closest breakpoint; on equal distances the earlier index wins
			// because the comparison is strict.
			for (i = 0; i < scrollBreakpoints.Length; i++) {
				float distanceFromPos = Mathf.Abs(currentX - scrollBreakpoints[i]);
				if (distanceFromPos < currentClosest) {
					currentClosest = distanceFromPos;
					closestPoint = scrollBreakpoints[i];
					nearest = i;
				}
			}

			// While a fixed target is pending and not yet nearest, snap toward it instead; once
			// the content is closest to it, fire the section change and return to free scrolling.
			if (fixedTarget != nearest && fixedTarget != -1) {
				nearest = fixedTarget;
				closestPoint = scrollBreakpoints[fixedTarget];
			} else {
				if (fixedTarget != -1)
					OnSectionChange(nearest);
				fixedTarget = -1;
			}

			// In free scrolling a new nearest index updates the page; while a target is fixed, the
			// update waits until it is reached.
			if (fixedTarget == -1 && prevNearest != nearest) {
				OnSectionChange(nearest);
			}

			if (Mathf.Abs(scroll.velocity.x) < SnapWhenSpeedBelow) {
				// With SnapRate 0.1, content at x = -300 heading for breakpoint -500 moves to -320
				// this frame; y is forced to 0.
				float newX = SnapRate * closestPoint + (1 - SnapRate) * currentX;
				scroll.velocity *= (1 - SnapRate);
				scroll.content.anchoredPosition = new Vector2(newX, 0);
			}

			//Turning on and off the arrows based on scroll value
			if (nearest >= 1 && !leftArrow.gameObject.activeSelf) {
				isInvokingLeft = false;
				CancelInvoke("InvokeDisableLeft");
				leftArrow.gameObject.SetActive(true);
				leftArrow.GetComponent<AlrenixAnimator>().DoAnimateWithoutDelay();
			} else if (nearest < 1 && leftArrow.gameObject.activeSelf && !isInvokingLeft) {
				isInvokingLeft = true;
				Invoke("InvokeDisableLeft", leftArrow.GetComponent<AlrenixAnimator>().TotalDuration(true));
				leftArrow.GetComponent<AlrenixAnimator>().DoAnimateBackwardsWithoutDelay();
			}

			// The right arrow mirrors the left one and hides on the last page, pageCount - 1.
			int lastPage = pageCount - 1;
			if (nearest >= lastPage && rightArrow.gameObject.activeSelf && !isInvokingRight) {
				isInvokingRight = true;
				Invoke("InvokeDisableRight", rightArrow.GetComponent<AlrenixAnimator>().TotalDuration(true));
				rightArrow.GetComponent<AlrenixAnimator>().DoAnimateBackwardsWithoutDelay();
			} else if (nearest < lastPage && !rightArrow.gameObject.activeSelf) {
				isInvokingRight = false;
				CancelInvoke("InvokeDisableRight");
				rightArrow.gameObject.SetActive(true);
				rightArrow.GetComponent<AlrenixAnimator>().DoAnimateWithoutDelay();
			}
		}

		void InvokeDisableLeft() {
			leftArrow.gameObject.SetActive(false);
			isInvokingLeft = false;
		}

		void InvokeDisableRight() {
			rightArrow.gameObject.SetActive(false);
			isInvokingRight = false;
		}

		/// <summary>
		/// Out-of-range indexes are ignored. Otherwise the title, a completed/total counter such as
		/// 3/10, the theme and the dots follow category i; all dots except the current one fade to
		/// half alpha over 0.25 s.
		/// </summary>
		public void OnSectionChange(int i) {
			if (i < 0 || i >= LevelManager.LevelManager.instance.levelSettings.LevelCategories.Length)
				return;

			levelTitle.SetTerm(LevelManager.LevelManager.instance.levelSettings.LevelCategories[i].Name);

			levelCounter.text = LevelManager.LevelManager.instance.CategoryGetLevelCompletedCount(i).ToString() + "/" + LevelManager.LevelManager.instance.CategoryGetLevelCount(i).ToString();
			ThemeBuilder.instance.setTheme(LevelManager.LevelManager.instance.levelSettings.LevelCategories[i].Theme);
			for (int j = 0; j < pageCount; j++)
			{
				if (i != j) {
					PaginationDots[j].CrossFadeAlpha(.5f, 0.25f, false);
				} else {
					PaginationDots[j].CrossFadeAlpha(1, 0.25f, false);
				}
			}
		}

		/// <summary>
		/// Refreshes the current page, replays every animator from reset while tracking the longest
		/// duration, and sets each dot's sprite from its category's completion.
		/// </summary>
		public void OpenMenu () {
			AdsManagerInfo.Instance.AddInsertScreenAds(() =>
			{
			});
			if (CurrencyPanel.instance)
				CurrencyPanel.instance.Show();
			this.content.gameObject.SetActive(true);
			GameManager.instance.UpdateTimeScale(true);
			OnSectionChange(nearest);

			float totalDuration = 0;
			foreach (AlrenixAnimator ca in this.animations) {
				ca.Reset(false);
				ca.DoAnimate();
				if (totalDuration < ca.TotalDuration(true))
					totalDuration = ca.TotalDuration(true);
			}

			AudioController.Instance.PlaySound("menuSwoosh");

			// Both arrows start hidden; the next Update finds them inactive and animates in the
			// ones this page needs.
			leftArrow.gameObject.SetActive(false);
			rightArrow.gameObject.SetActive(false);

			for (int i = 0; i < pageCount; i++)
			{
				if (LevelManager.LevelManager.instance.CategoryGetComplete(i))
				{
					PaginationDots[i].sprite = PaginationComplete;
				}
				else
				{
					PaginationDots[i].sprite = PaginationIncomplete;
				}
			}
			Invoke("LateOpen", totalDuration / 2f);
		}

		void LateOpen() {
		}

		/// <summary>
		/// Jumps each animator to its end before playing it backwards. Raycasts stay blocked until
		/// DoClose runs after the longest backwards duration plus 0.3 s, so the fading menu cannot
		/// be tapped.
		/// </summary>
		public void CloseMenu () {
			LevelingManager.Instance.IsStillAlive = false;
			float totalDuration = 0;
			foreach (AlrenixAnimator ca in this.animations) {
				totalDuration = Mathf.Max(totalDuration, ca.TotalDuration(false));
				ca.FinishAnimation(ca.animationWrapper, false);
				ca.Reset(true);
				ca.DoAnimateBackwardsWithoutDelay();
			}
			count++;
			Debug.LogWarning("Started animations backwards, delay:" + totalDuration + " timeMod:" + GameManager.instance.GetTimeMod() + " count:" + count);
			canvasGroup.blocksRaycasts = false;
			StartCoroutine(DoClose(totalDuration + .3f));
		}

		IEnumerator DoClose(float delay) {
			float timer = 0f;
			while (timer < delay) {
				// Dividing by timeScale counts unscaled seconds: at timeScale 0.5, a delay of 1
				// still takes about one real second.
				timer += Time.deltaTime / Time.timeScale;
				yield return null;
			}
			foreach (AlrenixAnimator ca in this.animations) {
				ca.Reset(false);
			}
			canvasGroup.blocksRaycasts = true;
			this.content.gameObject.SetActive(false);
		}

		/// <summary>
		/// Only sets fixedTarget, and Update does the scrolling; ignored on the first page.
		/// </summary>
		public void ScrollLeft () {
			if (nearest >= 1) {
				fixedTarget = nearest - 1;
			}
		}

		/// <summary>
		/// Ignored on the last page.
		/// </summary>
		public void ScrollRight () {
			if (nearest < pageCount - 1) {
				fixedTarget = nearest + 1;
			}
		}

		/// <summary>
		/// While this target is pending, Update reads scrollBreakpoints[id], so id must be a valid
		/// breakpoint index.
		/// </summary>
		public void Goto(int id) {
			fixedTarget = id;
		}

		/// <summary>
		/// Hides the in-level objects, restores the theme and reopens the menu; OnLevelStart does
		/// the reverse and closes it.
		/// </summary>
		public void OnLevelExit() {
			foreach(Transform child in EnableOnLevelStart)
			{
				child.gameObject.SetActive(false);
			}
			ThemeBuilder.instance.handleTheme(true, false);
			OpenMenu();
		}

		public void OnLevelStart()
		{
			foreach (Transform child in EnableOnLevelStart)
			{
				child.gameObject.SetActive(true);
			}
			CloseMenu();
		}

		/// <summary>
		/// Starts every animator backwards and returns the longest forward duration for a caller to
		/// wait on; unlike CloseMenu, it leaves the content active.
		/// </summary>
		public float MenuCloseTime () {
			float totalDuration = 0;
			foreach (AlrenixAnimator ca in this.animations) {
				totalDuration = Mathf.Max(totalDuration, ca.TotalDuration(true));

				ca.DoAnimateBackwards();
			}
			return totalDuration;
		}
	}
}
