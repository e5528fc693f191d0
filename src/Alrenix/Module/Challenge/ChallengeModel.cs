/*
 * Tracks one challenge's targets and progress across game runs and reports changes through
 * GameEventManager. The constructor derives X, Y and Z from the challenge data for the given
 * iteration and dynamic value; a Z above 1 turns the challenge into Z successful runs that each
 * need X in secondary progress. UpdateProgress feeds progress during a run and CheckProgress
 * decides whether the relevant target is met. CompletionCheck ends the run: it keeps or clears
 * progress according to the challenge kind, sends either the completed event or the progress
 * events, then restores the per-run defaults.
 */
using UnityEngine;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Saving;

namespace Alrenix.Module.Challenge
{
	public class ChallengeModel : IChallengeModel
	{
		ChallengeData challengeData;
		int challengeIndex;
		int challengeIteration;
		int challengeNumber;
		int dynamicValue;

		int primaryTarget;
		int secondaryTarget;

		string challengeText;
		int valueX;
		int valueY = 0;
		int valueZ = 0;

		bool defaultConditionValue;
		bool defaultProgressAllowed;

		int primaryProgressValue;
		int secondaryProgressValue = 0;
		private bool primaryProgressAllowed;
		private bool secondaryProgressAllowed;
		private bool primaryTargetReached;
		private bool secondaryTargetReached;
		private bool conditionalTargetReached;
		private bool challengeCompleted;

		/// <summary>
		/// Static, so all models share it. Only the first model built after the type loads takes
		/// the stored dynamic value, when one exists, in place of its argument; every later model
		/// saves its own value under that key instead.
		/// </summary>
		private static bool firstTime = true;
		
		//INITALIZATION
		public ChallengeModel(ChallengeData challengeData, int index, int challengeNumber, int iteration, int progressValue, int dynamicValue)
		{
			if (firstTime)
			{
				firstTime = false;
				if (SaveManager.Exists("MGTChallengeDynamic"))
				{
					dynamicValue = SaveManager.Load<int>("MGTChallengeDynamic");
				}
				Debug.Log("CHALLENGE-DYNAMIC: LOADED dynamicValue " + dynamicValue);
			}
			else
			{
				SaveManager.Save(dynamicValue, "MGTChallengeDynamic");
				Debug.Log("CHALLENGE-DYNAMIC: SAVED dynamicValue " + dynamicValue);
			}

			this.challengeData = challengeData;
			this.dynamicValue = dynamicValue;

			challengeIndex = index;
			this.challengeNumber = challengeNumber;
			challengeIteration = iteration;

			Debug.Log("CHALLENGE-DYNAMIC: Initializing challenge with number " + challengeNumber + ", dynamicValue " + dynamicValue 
				+ ", iteration " + iteration);

			if (challengeData)
			{
				valueX = challengeData.GetValueX(iteration, dynamicValue);
				valueY = challengeData.GetValueY(iteration, valueX);
				valueZ = challengeData.GetValueZ(iteration);
				Debug.Log("CHALLENGE-DYNAMIC: DynamicValue " + dynamicValue + " result: X=" + valueX + "; Y=" + valueY + "; Z=" + valueZ);
			}

			challengeText = challengeData.GetFilteredChallengeText(valueX, valueY, valueZ);

			primaryProgressValue = progressValue;
			secondaryProgressValue = 0;

			defaultConditionValue = true;
			defaultProgressAllowed = true;
			primaryProgressAllowed = true;
			secondaryProgressAllowed = true;

			primaryTargetReached = false;
			secondaryTargetReached = false;
			conditionalTargetReached = true;

			// With Z above 1 the goal is Z successful runs that each reach X; for example, X=50
			// and Z=3 give a primary target of 3 and a secondary target of 50. Otherwise the
			// secondary target stays 0.
			if (valueZ > 1)
			{
				primaryTarget = valueZ;
				secondaryTarget = valueX;
			}
			else primaryTarget = valueX;
		}

		//STARTING TO EXECUTE CHALLENGE
		public void StartChallenge()
		{
			SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onChallengeCreatedEvent, new GameEventArgs(challengeIndex, challengeIteration, dynamicValue, 
				primaryProgressValue, challengeNumber, challengeText));
			// This report is sent with true; the later updates from IncreasePrimaryProgress send
			// false.
			SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onProgressChangedEvent,
				new GameEventArgs(primaryProgressValue, primaryTarget, true));

			SetConditionReached(defaultConditionValue);
			ToggleProgressAllowed(defaultProgressAllowed);
		}

		//UPDATING PROGRESS HAPPENS HERE
		public void UpdateProgress(int amount)
		{
			// With Z above 1, in-run amounts go to secondary progress, and primary progress then
			// only moves by one per successful run in DoCompletionCheck.
			if(valueZ > 1)
				IncreaseSecondaryProgress(amount);
			else IncreasePrimaryProgress(amount);
		}

		void IncreasePrimaryProgress(int amount)
		{
			if (primaryProgressAllowed)
			{
				primaryProgressValue += amount;

				CheckProgress(primaryProgressValue, ref primaryTargetReached, true);

				SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onProgressChangedEvent,
					new GameEventArgs(primaryProgressValue, primaryTarget, false));
			}

		}

		void IncreaseSecondaryProgress(int amount)
		{
			if (secondaryProgressAllowed)
			{
				secondaryProgressValue += amount;

				CheckProgress(secondaryProgressValue, ref secondaryTargetReached, false);
			}
		}

		/// <summary>
		/// The branches are tried in order. For example, with Z=3, X=50, Y=0 and a challenge that
		/// is not exact: while primary progress is 0 or 1 the second branch applies. Once it is 2
		/// (Z-1) that branch is skipped, and the last branch both sets the flag and sends
		/// onInGameChallengeCompleteEvent when 50 is reached.
		/// </summary>
		void CheckProgress(int progressValue, ref bool targetReached, bool isPrimary)
		{
			if (isPrimary && (valueZ > 1))
			{
				if (progressValue >= valueZ)
				{
					targetReached = true;
				}
			}
			else if (!isPrimary && valueZ > 1 && primaryProgressValue < (valueZ - 1))
			{
				if (progressValue >= valueX)
				{
					// A Y above X caps the run; with X=10 and Y=20, a total of 25 counts as
					// missed.
					if ((valueY > valueX) && progressValue > valueY)
					{
						targetReached = false;
					}
					else
					{
						targetReached = true;
					}
				}
				else
				{
					targetReached = false;
				}
			}
			else if (valueY >= 1)
			{
				// Inclusive band; for example, X=10 and Y=20 accept 10 through 20.
				if (progressValue >= valueX && progressValue <= valueY)
				{
					targetReached = true;
				}
				else targetReached = false;
			}
			else if (challengeData.IsExactValue())
			{
				if (progressValue == valueX)
				{
					targetReached = true;
				}
				else targetReached = false;
			}
			else if (progressValue >= valueX)
			{
				// The event is sent only on the first crossing, and this branch never clears the
				// flag.
				if (!targetReached)
				{
					SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onInGameChallengeCompleteEvent, new GameEventArgs());
				}

				targetReached = true;
			}
		}

		/// <summary>
		/// Decides what progress survives the run. Exact, one-run, ranged and Z-of-1 challenges
		/// reset on failure, and accumulating ones keep progress unless the condition failed. For Z
		/// above 1, a met secondary target and condition add one successful run, and in-a-row
		/// challenges otherwise restart.
		/// </summary>
		void DoCompletionCheck()
		{
			// Once all challenges are complete, no events are sent and the per-run state is not
			// reset either.
			if (Singleton<ChallengeManager>.Instance.AllChallengesComplete())
				return;

			int lastValue = 0;

			if (valueZ >= 1)
			{
				if (valueZ == 1 && (!primaryTargetReached || !conditionalTargetReached))
				{
					primaryProgressValue = 0;
				}
				else if (valueZ > 1 && conditionalTargetReached && secondaryTargetReached)
				{
					IncreasePrimaryProgress(1);
				}
				else if (challengeData.IsInARow())
				{
					// lastValue keeps the lost streak so the progress event below can report it as
					// a negative; for example, a streak of 4 is sent as -4.
					lastValue = primaryProgressValue;
					primaryProgressValue = 0;
				}				
			}
			else
			{
				if (challengeData.IsExactValue())
				{
					if (!primaryTargetReached || !conditionalTargetReached)
						primaryProgressValue = 0;
				}
				else if (challengeData.InOneRun())
				{
					if (!primaryTargetReached || !conditionalTargetReached)
					{
						lastValue = primaryProgressValue;
						primaryProgressValue = 0;
					}
				}
				else if (valueY >= 1)
				{
					if (!conditionalTargetReached || !primaryTargetReached)
					{
						primaryProgressValue = 0;
					}
				}
				else if (!conditionalTargetReached)
				{
					primaryProgressValue = 0;
				}
			}

			if (primaryTargetReached && conditionalTargetReached)
			{
				SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onChallengeCompleteEvent,
					new GameEventArgs(challengeNumber, challengeIndex, challengeIteration, challengeNumber));
			}
			else
			{
				SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onProgressChangedEvent,
					new GameEventArgs((lastValue == 0 ? primaryProgressValue : -lastValue), primaryTarget, false));

				// The arguments follow SaveChallenge's parameter order: index, iteration, dynamic
				// value, progress, number.
				SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onCompletionCheckEvent,
					new GameEventArgs(challengeIndex, challengeIteration, dynamicValue, primaryProgressValue, challengeNumber));
			}

			// Per-run state goes back to the defaults, whatever the outcome.
			// Progress cleared by a failed run no longer counts as reached.
			if (primaryProgressValue == 0)
				primaryTargetReached = false;
			secondaryProgressValue = 0;
			secondaryTargetReached = false;
			SetConditionReached(defaultConditionValue);
			ToggleProgressAllowed(defaultProgressAllowed);

		}

		/// <summary>
		/// Takes effect at the next StartChallenge or completion check, which apply it through
		/// ToggleProgressAllowed.
		/// </summary>
		public void SetDefaultProgressAllowed(bool value)
		{
			defaultProgressAllowed = value;
		}

		/// <summary>
		/// Gates only the progress that UpdateProgress feeds: secondary when Z is above 1, primary
		/// otherwise.
		/// </summary>
		public void ToggleProgressAllowed(bool value)
		{
			if (valueZ > 1)
				secondaryProgressAllowed = value;
			else
				primaryProgressAllowed = value;
		}

		/// <summary>
		/// Applied at StartChallenge and after each completion check, so a condition set during a
		/// run lasts only for that run.
		/// </summary>
		public void SetDefaultConditionValue(bool value)
		{
			defaultConditionValue = value;
		}

		public void SetConditionReached(bool value)
		{
			conditionalTargetReached = value;
		}

		public void CompletionCheck()
		{
			DoCompletionCheck();	
		}

		public ChallengeData GetChallengeData()
		{
			return challengeData;
		}

		public int GetChallengeIndex()
		{
			return challengeIndex;
		}

		public int GetChallengeIteration()
		{
			return challengeIteration;
		}

		public int GetChallengeNumber()
		{
			return challengeNumber;
		}

		public int GetProgress()
		{
			return primaryProgressValue;
		}

		public int GetTarget()
		{
			return primaryTarget;
		}

		public int GetSecondaryProgress()
		{
			return secondaryProgressValue;
		}

		public int GetSecondaryTarget()
		{
			return secondaryTarget;
		}

		/// <summary>
		/// Used by the manager's completion queries; both the target and the run's condition must
		/// hold.
		/// </summary>
		public bool GetTargetsReached()
		{
			return (primaryTargetReached && conditionalTargetReached);
		}

		public bool GetPartialCompletion(float xCompletion, float zCompletion)
		{
			if (valueZ > 1)
			{
				// Partial completion is measured against Z when Z is above 1, otherwise against
				// X. An X of 0 divides by zero here.
				float completion = (float)primaryProgressValue / (float)valueZ;
				return !secondaryTargetReached && completion >= zCompletion && completion < 1;
			}
			else
			{
				float completion = (float)primaryProgressValue / (float)valueX;
				return completion >= xCompletion && completion < 1;
			}
			
		}

		public bool PrimaryTargetAchieved()
		{
			return primaryTargetReached;
		}

		public bool ConditionalTargetReached()
		{
			return conditionalTargetReached;
		}

		public Vector3 GetXYZValues()
		{
			return new Vector3(valueX, valueY, valueZ);
		}

		public string GetText()
		{
			return challengeText;
		}
	}
}
