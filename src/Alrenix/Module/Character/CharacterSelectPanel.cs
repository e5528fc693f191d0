/*
 * Builds and runs the character selection carousel. Reload clears the scroller and the 3D holder.
 * For each configured character it then creates a UI panel, a model clone under CharacterHolder
 * and a snap position: 400 apart, plus 100 for each divider placed where the category changes. It
 * hands those positions to the scroll component. While the menu is open, Update finds the
 * character nearest the scroll offset, scales its model up and the previous one back, and restarts
 * the challenge coroutine. It also selects the character if it is unlocked and changes the theme
 * once no scroll target is pending. characterPanels maps character ID to panel and is rebuilt by
 * every Reload.
 */
using System.Collections;
using System.Collections.Generic;
using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;
using Alrenix.Framework.Stats;
using Alrenix.StackJump;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.UI;
using DG.Tweening;
using I2.Loc;

namespace Alrenix.Module.Character
{
	public class CharacterSelectPanel : Singleton<CharacterSelectPanel>
	{
		/// <summary>
		/// The character whose model is currently scaled up and whose challenge is shown; Update
		/// compares it with the nearest character to detect a change.
		/// </summary>
		private CharacterItem showingChallenge;
		public CharacterSelect menuCharacter;

		public bool Use3DModel = true;

		public GameObject scrollBar;
		public GameObject characterPrefab;
		public GameObject dividerPrefab;

		public GameObject CharacterNameTag;

		public DOTweenAnimation scaleUpAnimation;
		public DOTweenAnimation scaleBackAnimation;

		private int lastCategoryId = -1;

		public Material unlockedCharacterMaterial, lockedCharacterMaterial;

		public I2.Loc.Localize tempDescriptionText;

		public GameObject challengeOverview;
		public Transform[] objectsToScale;
		public DOTweenAnimation challengeFadeIn;
		public DOTweenAnimation challengeFadeOut;

		/// <summary>
		/// True while the challenge overview is scaled in, so the next UpdateChallengeDescription
		/// first scales it out.
		/// </summary>
		bool challengeActive = false;

		/// <summary>
		/// Start sets this, so OnEnable reloads only on later activations and the first Reload
		/// happens once, from Start.
		/// </summary>
		bool hasStarted = false;

		private void Start()
		{
			hasStarted = true;
			Reload();
		}

		protected override void AwakeSingleton()
		{

		}

		public bool IsAvailable()
		{
			return gameObject.activeInHierarchy;
		}

		private void OnEnable()
		{
			if (hasStarted)
			{
				Reload();
			}
		}

		/// <summary>
		/// Uses the DOTweenAnimation component only as a settings holder, reading its end scale,
		/// duration, delay and ease. DOKill first stops any running scale tween on the same model,
		/// so a scale-up and a scale-back never run against each other. A custom ease type means
		/// the animation curve is used instead of a named ease.
		/// </summary>
		void StartAnimationOnCharacter(CharacterItem item, DOTweenAnimation dot)
		{
			characterPanels[item.ID].Model.transform.DOKill();
			if (dot.easeType == Ease.INTERNAL_Custom)
			{
				characterPanels[item.ID].Model.transform.DOScale(dot.endValueV3, dot.duration).SetEase(dot.easeCurve).SetDelay(dot.delay).SetAutoKill(true).Play();
			}
			else
			{
				characterPanels[item.ID].Model.transform.DOScale(dot.endValueV3, dot.duration).SetEase(dot.easeType).SetDelay(dot.delay).SetAutoKill(true).Play();
			}
		}

		/// <summary>
		/// Runs only while the menu is on and some character lies nearest the scroll offset.
		/// </summary>
		private void Update()
		{
			//returns if there is no current character or the menu is closed
			if (GetCurrentCharacterItem() == null || !CharacterSelect.instance.isOn)
				return;

			// A change of the centred character scales the old model back, the new one up, and
			// refreshes the challenge panel.
			if (showingChallenge != GetCurrentCharacterItem() && GetCurrentCharacterItem()!=null)
			{
				if(showingChallenge!=null)
					StartAnimationOnCharacter(showingChallenge, scaleBackAnimation);

				showingChallenge = GetCurrentCharacterItem();
				StartAnimationOnCharacter(showingChallenge, scaleUpAnimation);

				StartCoroutine(UpdateChallengeDescription(showingChallenge));
			}


			//update the currently selected character in the character selector script
			if (Singleton<CharacterManager>.InstanceExists() && GetCurrentCharacterItem() != null && Singleton<CharacterManager>.Instance.UnlockData[GetCurrentCharacterItem().ID].CharacterUnlocked)
			{
				menuCharacter.SelectedCharacter = GetCurrentCharacterItem();
			}

			// The description follows the selected character, which can differ from the centred
			// one when that one is locked.
			if (tempDescriptionText != null)
			{
				tempDescriptionText.SetTerm(menuCharacter.SelectedCharacter.DescriptionTermData);
			}

			//this sets the theme id depending on the selected character category, once the scroller has no scroll target
			if (CharacterSelect.instance.scroll.scrollTarget == null)
			{
				// The category index is compared with the active theme id; the theme is rebuilt
				// only when they differ, and only once the scroller is no longer heading to a
				// target.
				lastCategoryId = GetCurrentCharacterItem().CategoryInt;
				if (lastCategoryId != StackJump.Themes.ThemeBuilder.instance.getTheme())
					StackJump.Themes.ThemeBuilder.instance.handleTheme(false, true, GetCurrentCharacterItem());
			}

		}

		public void OnMenuOpen()
		{
			// Called by name after 0.1 seconds, so renaming ScaleUpCurrentCharacterDelayed
			// silently stops the scale-up.
			Invoke("ScaleUpCurrentCharacterDelayed", 0.1f);
		}

		void ScaleUpCurrentCharacterDelayed()
		{
			StartAnimationOnCharacter(GetCurrentCharacterItem(), scaleUpAnimation);
		}

		/// <summary>
		/// Coroutine: scales the old overview out if one is showing and waits for it. It then fills
		/// the overview for a locked character or clears it for an unlocked one. A null character
		/// just marks the overview inactive.
		/// </summary>
		public IEnumerator UpdateChallengeDescription(CharacterItem character, bool useDelay = true)
		{
			if (challengeActive)
			{
				// Reset to full size first, so the fade-out always starts from scale one even if a
				// fade-in was still running.
				for (int i = 0; i < objectsToScale.Length; i++)
				{
					objectsToScale[i].DOKill();
					objectsToScale[i].localScale = Vector3.one;
				}

				// With useDelay false the fade-out has zero duration, so the overview shrinks at
				// once.
				float delay = 0;
				if (useDelay)
					delay = challengeFadeOut.duration;

				Tweener tween = null;
				for (int i = 0; i < objectsToScale.Length; i++)
				{
					if (challengeFadeOut.easeType == Ease.INTERNAL_Custom)
					{
						tween = objectsToScale[i].DOScale(challengeFadeOut.endValueFloat, delay).SetEase(challengeFadeOut.easeCurve).SetAutoKill(true);
					}
					else
					{
						tween = objectsToScale[i].DOScale(challengeFadeOut.endValueFloat, delay).SetEase(challengeFadeOut.easeType).SetAutoKill(true);
					}
				}

				// Waits on the tween of the last object in the array only; all share the same
				// duration.
				yield return tween.WaitForCompletion();
			}
			
			Localize challengeLocalize = challengeOverview.GetComponentInChildren<Localize>();

			if (character == null)
			{
				challengeActive = false;
				yield break;
			}
			else if (!Singleton<CharacterManager>.Instance.UnlockData[character.ID].CharacterUnlocked)
			{
				// Locked character: show progress as current stat value over the required value.
				// For example, stat 3 and value 10 gives the text "3 / 10" and a fill of 0.3.
				challengeOverview.transform.Find("progressBar").gameObject.SetActive(true);

				// if the character has a value, and is not a top score challenge
				if (character.UnlockRequirement && character.Statistic != "TopScore")
				{
					challengeOverview.transform.Find("progressBar").Find("progressText").GetComponentInChildren<Text>().text = Singleton<StatManager>.Instance.GetStatValue(character.Statistic).GetValue<int>() + " / " + character.Value;
					challengeOverview.transform.Find("progressBar").Find("progressBarFill").GetComponent<Image>().fillAmount = (float)Singleton<StatManager>.Instance.GetStatValue(character.Statistic).GetValue<int>() / (float)character.Value;
				}
				else
				{
					challengeOverview.transform.Find("progressBar").Find("progressText").GetComponentInChildren<Text>().text = Singleton<StatManager>.Instance.GetStatValue(character.Statistic).GetValue<int>() + " / " + character.Value;
					challengeOverview.transform.Find("progressBar").Find("progressBarFill").GetComponent<Image>().fillAmount = (float)Singleton<StatManager>.Instance.GetStatValue(character.Statistic).GetValue<int>() / (float)character.Value;
				}

				// Passes the overview's Localize by reference so the character can set its unlock
				// text.
				character.SetUnlockDescription1(ref challengeLocalize);
				challengeActive = true;

				// Each scaled object restarts from zero and grows to the fade-in end scale.
				for (int i = 0; i < objectsToScale.Length; i++)
				{
					objectsToScale[i].DOKill();
					objectsToScale[i].localScale = Vector3.zero;
					if (challengeFadeIn.easeType == Ease.INTERNAL_Custom)
					{
						objectsToScale[i].DOScale(challengeFadeIn.endValueFloat, challengeFadeIn.duration).SetEase(challengeFadeIn.easeCurve).SetAutoKill(true);
					}
					else
					{
						objectsToScale[i].DOScale(challengeFadeIn.endValueFloat, challengeFadeIn.duration).SetEase(challengeFadeIn.easeType).SetAutoKill(true);
					}
				}
			}
			else
			{
				// Unlocked character: no challenge text or progress bar.
				challengeOverview.transform.Find("challengeText").GetComponent<Text>().text = string.Empty;
				challengeOverview.transform.Find("progressBar").gameObject.SetActive(false);

				challengeActive = false;
			}

			yield return null;
		}

		/// <summary>
		/// Maps character ID to its panel; StartAnimationOnCharacter looks models up here, so an ID
		/// missing after a Reload throws.
		/// </summary>
		Dictionary<int, CharacterPanelItem> characterPanels = new Dictionary<int, CharacterPanelItem>();

		//this populates the character selction scroller panel with CharacterPanelItem scripts
		public void Reload()
		{
			CharacterItem[] characters = Singleton<CharacterManager>.Instance.CharacterSettings.Characters.ToArray();

			//empty the reference list
			characterPanels = new Dictionary<int, CharacterPanelItem>();

			//destroy gameobject characters
			foreach (Transform t in scrollBar.transform)
			{
				// Destroy is deferred to the end of the frame, so old children still exist while
				// the new ones are created.
				Destroy(t.gameObject);
			}
			foreach (Transform t in CharacterHolder.instance.transform)
			{
				Destroy(t.gameObject);
			}


			// Category of the previous character; -1 means no character placed yet, so no divider
			// comes before the first.
			int holdCategory = -1;

			//for positioning each character
			float targetPos = 0;
			List<float> CharacterPos = new List<float>();
			CharacterPanelItem[] cpiArray = new CharacterPanelItem[characters.Length];

			for (int i = 0; i < characters.Length; i++)
			{
				CharacterItem ci = characters[i];

				if (holdCategory >= 0 && ci.CategoryInt != holdCategory)
				{
					GameObject newDivider = Instantiate(dividerPrefab, scrollBar.transform);
					newDivider.SetActive(true);
					newDivider.transform.localScale = Vector3.one;
					newDivider.transform.localPosition = new Vector3(newDivider.transform.localPosition.x, newDivider.transform.localPosition.y, 0);
					// A divider adds 100 to the spacing. For example, categories A, A, B give snap
					// points 0, 400 and 900.
					targetPos += 100;
				}

				GameObject newPanel = Instantiate(characterPrefab, scrollBar.transform);
				newPanel.SetActive(true);
				newPanel.transform.localScale = Vector3.one;
				newPanel.transform.localPosition = new Vector3(newPanel.transform.localPosition.x, newPanel.transform.localPosition.y, 0);

				// Each character's snap point is its offset along the strip, in the same order as
				// CharacterSettings.Characters, which GetCurrentCharacterItem relies on.
				CharacterPos.Add(targetPos);
				targetPos += 400;

				CharacterPanelItem cpi = newPanel.GetComponent<CharacterPanelItem>();
				if (Singleton<CharacterManager>.Instance.UnlockData[ci.ID].CharacterUnlocked)
				{
					cpi.charName = ci.Name;

					if (!Use3DModel)
					{
						cpi.Image.sprite = ci.GetPreviewImage();
					}
					else
					{
						// Hides the 2D image and clones the model with the source deactivated, so
						// the clone is created inactive. It is activated only after its Player is
						// queued for destruction and its Rigidbody is made kinematic. The source
						// is then switched back on.
						cpi.Image.transform.localScale = Vector3.zero;
						ci.Model.SetActive(false);
						cpi.Model = Instantiate(ci.Model, CharacterHolder.instance.transform);
						Destroy(cpi.Model.GetComponent<Player>());
						cpi.Model.GetComponent<Rigidbody>().isKinematic = true;
						cpi.Model.SetActive(true);
						ci.Model.SetActive(true);
					}
					cpi.LikePanel.SetActive(false);
					cpi.description.gameObject.SetActive(false);

					if (unlockedCharacterMaterial != null)
					{
						cpi.Image.material = unlockedCharacterMaterial;
					}
				}
				else
				{
					if (ci.UnlockRequirement)
					{
						cpi.unlockValue = ci.Value;
					}

					cpi.charName = ci.Name;

					if (!Use3DModel)
					{
						if (Singleton<CharacterManager>.Instance.CharacterSettings.GetCategoryFromID(ci.CategoryInt).HideLockedCharacters)
						{
							cpi.Image.sprite = Singleton<CharacterManager>.Instance.CharacterSettings.HiddenCharacterPreview;
						}
						else
						{
							cpi.Image.sprite = ci.GetPreviewImage();
						}
					}
					else
					{
						cpi.Image.transform.localScale = Vector3.zero;
						ci.Model.SetActive(false);
						cpi.Model = Instantiate(ci.Model, CharacterHolder.instance.transform);
						Destroy(cpi.Model.GetComponent<Player>());

						// Renderer.materials returns per-renderer material copies, so recolouring
						// the clone leaves the source model's materials untouched. Each material
						// gets the locked shader; _Color and _UnlitColor are copied only when both
						// materials have that property.
						SkinnedMeshRenderer[] skinnedMeshRenderers = cpi.Model.GetComponentsInChildren<SkinnedMeshRenderer>(true);

						foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers)
						{
							for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
							{
								skinnedMeshRenderer.materials[j].shader = lockedCharacterMaterial.shader;
								if (skinnedMeshRenderer.materials[j].HasProperty("_Color") && lockedCharacterMaterial.HasProperty("_Color"))
								{
									skinnedMeshRenderer.materials[j].color = lockedCharacterMaterial.color;
								}

								if (skinnedMeshRenderer.materials[j].HasProperty("_UnlitColor") && lockedCharacterMaterial.HasProperty("_UnlitColor"))
								{
									skinnedMeshRenderer.materials[j].SetColor("_UnlitColor", lockedCharacterMaterial.GetColor("_UnlitColor"));
								}
							}
						}

						MeshRenderer[] meshRenderers = cpi.Model.GetComponentsInChildren<MeshRenderer>(true);

						foreach (MeshRenderer meshRenderer in meshRenderers)
						{
							for (int j = 0; j < meshRenderer.materials.Length; j++)
							{
								meshRenderer.materials[j].shader = lockedCharacterMaterial.shader;
								if (meshRenderer.materials[j].HasProperty("_Color") && lockedCharacterMaterial.HasProperty("_Color"))
								{
									meshRenderer.materials[j].color = lockedCharacterMaterial.color;
								}

								if (meshRenderer.materials[j].HasProperty("_UnlitColor") && lockedCharacterMaterial.HasProperty("_UnlitColor"))
								{
									meshRenderer.materials[j].SetColor("_UnlitColor", lockedCharacterMaterial.GetColor("_UnlitColor"));
								}
							}
						}

						cpi.Model.GetComponent<Rigidbody>().isKinematic = true;
						cpi.Model.SetActive(true);
						ci.Model.SetActive(true);
					}

					// The like-to-unlock character shows the like panel. Other locked characters
					// show the description only when both its text and their description term are
					// non-empty.
					bool isLike = Singleton<CharacterManager>.Instance.CharacterSettings.LikeToUnlockCharacter == ci;
					string desc = cpi.description.GetMainTargetsText();

					if (isLike)
					{
						cpi.description.gameObject.SetActive(false);
						cpi.LikePanel.SetActive(true);
					}
					else if (desc.Length > 0 && ci.DescriptionTermData.Length > 0)
					{
						cpi.description.gameObject.SetActive(true);
						cpi.LikePanel.SetActive(false);
					}
					else
					{
						cpi.description.gameObject.SetActive(false);
						cpi.LikePanel.SetActive(false);
					}

					if (lockedCharacterMaterial != null)
					{
						cpi.Image.material = lockedCharacterMaterial;
					}
					// Locked panels have their image tinted black.
					cpi.Image.color = Color.black;
				}

				holdCategory = ci.CategoryInt;

				cpi.Init();
				cpiArray[i] = cpi;
				characterPanels.Add(ci.ID, cpi);
			}

			for (int i = 0; i < characters.Length; i++)
			{
				CharacterPanelItem cpi = cpiArray[i];
				// Spacing of the first two snap points turns offsets into world units: 3 units per
				// spacing. With snaps 0, 400 and 900 the spacing is 400 and models sit at x 0, 3
				// and 6.75.
				float distance = (CharacterPos[1] - CharacterPos[0]);

				Destroy(cpi.Model.GetComponent<Animator>());
				// Models are turned 180 degrees about Y and placed at z -8.7 inside the holder.
				cpi.Model.transform.localPosition = new Vector3((CharacterPos[i] / distance) * 3, 0, -8.7f);
				cpi.Model.transform.localEulerAngles = Vector3.up * 180;

				// The name tag is turned 180 degrees inside the model, cancelling the model's own
				// turn, and its challenge text and progress bar start cleared.
				GameObject nameTag = Instantiate(CharacterNameTag, cpi.Model.transform);
				nameTag.transform.localEulerAngles = Vector3.up * 180;
				nameTag.transform.localPosition = Vector3.zero;
				nameTag.transform.Find("challengeText").GetComponent<Text>().text = string.Empty;
				nameTag.transform.Find("progressBar").gameObject.SetActive(false);
			}

			// The scroll reads these snap points for clamping, snapping and the holder position.
			menuCharacter.scroll.SnapPoints = CharacterPos;

			// Jump without easing to the selected character's index, or to the first character
			// when none is selected.
			if (menuCharacter.SelectedCharacter != null && !menuCharacter.SelectRandomCharacter)//this was for the case you select a character in the scene scroller or unlock a character
				menuCharacter.scroll.GoToCharacterID(GetCharacterArrayPos(menuCharacter.SelectedCharacter), true);
			else
				menuCharacter.scroll.GoToCharacterID(menuCharacter.SelectedCharacter != null ? GetCharacterArrayPos(menuCharacter.SelectedCharacter) : 0, true);

			StartCoroutine(UpdateChallengeDescription(menuCharacter.SelectedCharacter));

			// Runs one scroll update now so the offset clamp and holder position apply before the
			// next frame.
			menuCharacter.scroll.ForceUpdate();
		}

		public CharacterItem GetCurrentCharacterItem()
		{
			// Null until the menu's character selector and its scroll exist.
			if(menuCharacter==null ||menuCharacter.scroll == null)
				return null;

			CharacterSelectScroll scroll = menuCharacter.scroll;

			// The scroll bar's left offset is the negated snap point of the shown character, so
			// the nearest snap index is the centred character.
			int i = scroll.GetNearestID(scrollBar.GetComponent<RectTransform>().offsetMin.x);
			// Clamping turns -1 (no snap points) into 0 and keeps the index inside the character
			// list.
			i = Mathf.Clamp(i, 0, Singleton<CharacterManager>.Instance.CharacterSettings.Characters.Count - 1);

			return Singleton<CharacterManager>.Instance.CharacterSettings.Characters[i];
		}
		
		public int GetCharacterArrayPos(CharacterItem ci)
		{
			// Linear search by ID; returns -1 when the character is not in the list.
			for (int i = 0; i < Singleton<CharacterManager>.Instance.CharacterSettings.Characters.Count; i++)
			{
				if (Singleton<CharacterManager>.Instance.CharacterSettings.Characters[i].ID == ci.ID)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
