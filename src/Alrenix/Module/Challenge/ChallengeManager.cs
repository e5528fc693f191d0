/*
 * Runs the challenge sequence as a singleton. On Start it destroys itself if the game has
 * challenges disabled. Otherwise it loads saved progress, builds a ChallengeController over the
 * saved model and the active ChallengeView objects in the scene, and flags the sequence complete
 * once the controller's completed count reaches the settings maximum. GetNewChallengeModel walks
 * the settings by index and iteration to pick a model, and SaveChallenge and LoadChallenge keep
 * that position through SaveManager. The query methods let other code read the current model's
 * state.
 */
using UnityEngine;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Saving;
using Alrenix.Module.Challenge;
using Alrenix.Framework.Events;
using Alrenix.Framework.Rewards;
using Alrenix.StackJump.Gameplay;
using Alrenix.Framework.Progress;
using Alrenix.Framework.Stats;

namespace Alrenix.Module.Challenge
{
	public class ChallengeManager : Singleton<ChallengeManager>
	{
		[HideInInspector]
		public bool initFirstChallenge = true;
		[SerializeField]
		public ChallengeSettings challengeSettings;
		public int challengeNumber = 0;
		[HideInInspector]
		public int skipCounter;
		[HideInInspector]
		public int tryCounter;
		public ChallengeController challengeController;
		public const int ChallengeReward = 15;
		public bool useLocalization;

		/// <summary>
		/// When set, LoadChallenge, GetPreviousXYZ_Values, SaveChallenge and SavePreviousChallenge
		/// skip SaveManager, and the inspector's challengeIndex and challengeIteration pick the
		/// model.
		/// </summary>
		[SerializeField]
		bool allowChallengeTesting;

		/// <summary>
		/// LoadChallenge overwrites this with the saved position unless testing is allowed.
		/// </summary>
		[SerializeField]
		int challengeIndex;
		[SerializeField]
		int challengeIteration;

		/// <summary>
		/// Set by LoadChallenge and StartChallenges; read by GetChallengeNumber and by the models'
		/// completion check.
		/// </summary>
		bool allChallengesComplete = false;

		protected override void AwakeSingleton()
		{
			if(challengeSettings == null)
			{
				Debug.LogError("No Challenge Settings assigned! Challenge Manager requires Challenge Settings to work!");
			}
		}

		/// <summary>
		/// Destroy only takes effect at the end of the frame, so the else is what keeps a disabled
		/// manager from starting challenges in the meantime.
		/// </summary>
		void Start()
		{
			if (!GameManager.instance.challengesEnabled)
				Destroy(gameObject);
			else StartChallenges();
		}

		public void StartChallenges()
		{
			if (ES2.Exists("MGTChallengeTry"))
				tryCounter = ES2.Load<int>("MGTChallengeTry");
			else tryCounter = 0;

			// Only active ChallengeView objects are found, so a view enabled later is not handed
			// to the controller.
			ChallengeView[] challengeViews = GameObject.FindObjectsOfType<ChallengeView>();
			challengeController = new ChallengeController(LoadChallenge(), challengeViews);

			// If the loaded challenge's data is named Challenge19 and the marker key was never
			// saved, the controller is sent to that same index and iteration with false, where
			// SkipToChallenge passes true, and its model is reset. The marker is saved right
			// after, so this happens once per save file.
			if (challengeController.GetCurrentModel().GetChallengeData().name.Equals("Challenge19") && !ES2.Exists("HardcodedFixForChallenge19SaveKey"))
			{
				challengeController.HandleGoToChallenge(challengeController.GetCurrentModel().GetChallengeIndex(), challengeController.GetCurrentModel().GetChallengeIteration(), false);
				challengeController.ResetChallengeModel();
			}
			ES2.Save(true, "HardcodedFixForChallenge19SaveKey");

			if (challengeController.GetChallengeCompleted() >= GetChallengeTotal())
			{
				SetAllChallengesComplete(true);
				challengeController.SetViewsAllChallengesComplete();
			}

			if (ES2.Exists("MGTChallengeSkip"))
				skipCounter = ES2.Load<int>("MGTChallengeSkip");
			else skipCounter = 0;
		}

		/// <summary>
		/// Sends 20 per completed challenge through the RewardTotalCurrency event; for example, 3
		/// completed challenges send 60.
		/// </summary>
		void AddReward(string _s)
		{
			var completedCount = challengeController.GetChallengeCompleted();
			SingletonClass<GameEventManager>.Instance.Notify("RewardTotalCurrency", new GameEventArgs(20 * completedCount, 492876847));
		}

		#region Save/Load
		/// <summary>
		/// Each key pairs a SaveManager identifier with the type stored under it; the nested class
		/// keeps the keys private to the manager.
		/// </summary>
		private class ChallengeSavingKeys : SaveIdentifier
		{
			public static readonly SaveKeyPair ChallengeIndex = new SaveKeyPair("Challenge_Index", SaveObjectType.Integer);

			public static readonly SaveKeyPair ChallengeIteration = new SaveKeyPair("Challenge_Iteration", SaveObjectType.Integer);

			public static readonly SaveKeyPair ChallengeDynamicValue = new SaveKeyPair("Challenge_Dynamic_Value", SaveObjectType.Integer);

			public static readonly SaveKeyPair ChallengeProgress = new SaveKeyPair("Challenge_Progress", SaveObjectType.Integer);

			public static readonly SaveKeyPair ChallengeNumber = new SaveKeyPair("Challenge_Number", SaveObjectType.Integer);

			public static readonly SaveKeyPair ChallengePreviousX_Value = new SaveKeyPair("ChallengePrevious_X", SaveObjectType.Float);

			public static readonly SaveKeyPair ChallengePreviousY_Value = new SaveKeyPair("ChallengePrevious_Y", SaveObjectType.Float);

			public static readonly SaveKeyPair ChallengePreviousZ_Value = new SaveKeyPair("ChallengePrevious_Z", SaveObjectType.Float);
		}

		/// <summary>
		/// Starts from number 1, progress 0 and the inspector's index and iteration, and replaces
		/// these with saved values unless testing is allowed. The model's dynamic value comes from
		/// GetNewChallengeModel's stat lookup or from the model's own saved value.
		/// </summary>
		public IChallengeModel LoadChallenge()
		{
			int challengeDynamicValue = 0;
			int challengeProgress = 0;
			int loadedChallengeNumber = 1;

			if (!allowChallengeTesting)
			{
				challengeIndex = SaveManager.Load<int>(ChallengeSavingKeys.ChallengeIndex.identifier);
				challengeIteration = SaveManager.Load<int>(ChallengeSavingKeys.ChallengeIteration.identifier);
				challengeDynamicValue = SaveManager.Load<int>(ChallengeSavingKeys.ChallengeDynamicValue.identifier);
				challengeProgress = SaveManager.Load<int>(ChallengeSavingKeys.ChallengeProgress.identifier);
				loadedChallengeNumber = SaveManager.Load<int>(ChallengeSavingKeys.ChallengeNumber.identifier);

				// A saved number of 0 or below becomes 1, so numbering starts at 1.
				loadedChallengeNumber = Mathf.Max(1, loadedChallengeNumber);

				Debug.Log("Loaded: index " + challengeIndex + ", iteration " + challengeIteration + ", dynamicVal " + challengeDynamicValue 
					+ ", progress " + challengeProgress + ", number " + loadedChallengeNumber);
			}

			// A number past the total marks the sequence complete before any model is built, and
			// GetNewChallengeModel then returns the empty model for that number.
			if (loadedChallengeNumber > GetChallengeTotal())
				Singleton<ChallengeManager>.Instance.SetAllChallengesComplete(true);

			return GetNewChallengeModel(challengeIndex, challengeIteration, loadedChallengeNumber, 0, challengeProgress);
		}

		/// <summary>
		/// Returns zero on all axes while testing is allowed; otherwise returns the three floats
		/// last stored by SavePreviousChallenge.
		/// </summary>
		public Vector3 GetPreviousXYZ_Values()
		{
			float x = 0;
			float y = 0;
			float z = 0;
			if (!allowChallengeTesting)
			{
				x = SaveManager.Load<float>(ChallengeSavingKeys.ChallengePreviousX_Value.identifier);
				y = SaveManager.Load<float>(ChallengeSavingKeys.ChallengePreviousY_Value.identifier);
				z = SaveManager.Load<float>(ChallengeSavingKeys.ChallengePreviousZ_Value.identifier);
			}
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// The parameters shadow the manager's fields of the same names, so saving does not update
		/// challengeIndex or challengeIteration.
		/// </summary>
		public void SaveChallenge(int challengeIndex, int challengeIteration, int challengeDynamicValue, int challengeProgress, int challengeNumber)
		{
			if (!allowChallengeTesting)
			{
				SaveManager.Save(challengeIndex, ChallengeSavingKeys.ChallengeIndex.identifier);
				SaveManager.Save(challengeIteration, ChallengeSavingKeys.ChallengeIteration.identifier);
				SaveManager.Save(challengeDynamicValue, ChallengeSavingKeys.ChallengeDynamicValue.identifier);
				SaveManager.Save(challengeProgress, ChallengeSavingKeys.ChallengeProgress.identifier);
				SaveManager.Save(challengeNumber, ChallengeSavingKeys.ChallengeNumber.identifier);
			}
		}

		public void SavePreviousChallenge(Vector3 value)
		{
			if (!allowChallengeTesting)
			{
				SaveManager.Save(value.x, ChallengeSavingKeys.ChallengePreviousX_Value.identifier);
				SaveManager.Save(value.y, ChallengeSavingKeys.ChallengePreviousY_Value.identifier);
				SaveManager.Save(value.z, ChallengeSavingKeys.ChallengePreviousZ_Value.identifier);
			}
		}
		#endregion

		/// <summary>
		/// Resolves a position to a model by recursion. An index past the list wraps to 0 with the
		/// next iteration, and a challenge whose iteration count is used up moves on to the next
		/// index. For example, with two challenges where the second has 3 iterations, (1, 3) moves
		/// to index 2, which wraps to (0, 4).
		/// </summary>
		public IChallengeModel GetNewChallengeModel(int challengeIndex, int challengeIteration, int challengeNumber, int dynamicValue, int progress)
		{
			// The recursion ends here once the number or the iteration exceeds the maximum,
			// returning the empty model numbered one below.
			if (challengeNumber > challengeSettings.GetMaxChallengeAmount() || challengeIteration > challengeSettings.GetMaxChallengeAmount())
			{
				return new EmptyChallengeModel(challengeNumber - 1, "Challenges Completed");
			}

			if (challengeIndex < challengeSettings.GetChallengesAmount())
			{
				ChallengeData challengeData = challengeSettings.GetChallengeData(challengeIndex);

				if (challengeIteration >= challengeData.GetValueIterationCount())
				{
					challengeIndex++;
					if (challengeIndex >= challengeSettings.GetChallengesAmount())
					{
						challengeIteration++;
						challengeIndex = 0;
					}
					return GetNewChallengeModel(challengeIndex, challengeIteration, challengeNumber, 0, progress);
				}

				// Only dynamic challenges (type above 0) that have no value yet read one from the
				// stat the data names. Recursive calls pass 0, so a challenge reached by stepping
				// on reads a fresh value.
				if (challengeData.GetChallengeType() > 0 && dynamicValue == 0)
				{
					Debug.Log("CHALLENGE-DYNAMIC: This is a dynamic challenge!");
					string statDynamic = challengeData.GetDynamic();
					dynamicValue = Singleton<StatManager>.Instance.GetStatValue(statDynamic).GetValue<int>();
				}

				return new ChallengeModel(challengeData, challengeIndex, challengeNumber, challengeIteration, progress, dynamicValue);

			}
			else //Reset index and increase iteration
			{
				challengeIteration++;
				challengeIndex = 0;
				return GetNewChallengeModel(challengeIndex, challengeIteration, challengeNumber, 0, progress);
			}
		}

		/// <summary>
		/// The event name is built from the reward type's name, so a type named Currency reaches
		/// the same RewardTotalCurrency event that AddReward uses. Nothing is sent when the
		/// settings give no reward for this number.
		/// </summary>
		public void InvokeChallengeReward(int challengeNumber)
		{
			Reward reward = challengeSettings.GetReward(challengeNumber);
			if (reward != null)
			{
				string rewardType = reward.GetRewardType().ToString();
				int rewardValue = reward.GetValue();
				SingletonClass<GameEventManager>.Instance.Notify("RewardTotal" + rewardType, new GameEventArgs(rewardValue, 492876847));
				SingletonClass<GameEventManager>.Instance.Enqueue("ChallengeRewardEarned", new GameEventArgs(reward));
			}
		}

		#region Conditions
		public IChallengeModel GetCurrentChallenge()
		{
			if (challengeController == null) return null;
			return challengeController.GetCurrentModel();
		}

		/// <summary>
		/// Feeds ChallengeProgress: returns the maximum once everything is complete, 0 before
		/// StartChallenges builds the controller, and the controller's completed count otherwise.
		/// </summary>
		public int GetChallengeNumber()
		{
			if (allChallengesComplete) return challengeSettings.GetMaxChallengeAmount();
			if (challengeController == null) return 0;
			return challengeController.GetChallengeCompleted();
		}

		public int GetChallengeTotal()
		{
			return challengeSettings.GetMaxChallengeAmount();
		}

		void OnDestroy()
		{
		}

		public void SkipToChallenge(int id, int iteration)
		{
			if (challengeController != null)
				challengeController.HandleGoToChallenge(id, iteration, true);
			else Debug.LogWarning("Trying to skip challenge when the challenge controller is not initialized!");
		}

		public bool AllChallengesComplete()
		{
			return allChallengesComplete;
		}

		public void SetAllChallengesComplete(bool value)
		{
			Debug.Log("Setting all challenges complete " + value);
			allChallengesComplete = value;
		}

		/// <summary>
		/// True only when the challenge compares exactly or its first value has a Y above 0, and
		/// both the primary target and the condition are met.
		/// </summary>
		public bool ExactChallengeIsCurrentlyComplete()
		{
			IChallengeModel currentModel = challengeController.GetCurrentModel();
			if (currentModel == null) return false;
			ChallengeData currentChallenge = currentModel.GetChallengeData();
			if (currentChallenge == null) return false;

			if (currentChallenge.IsExactValue() || currentChallenge.values[0].y > 0)
			{
				if ((currentModel as ChallengeModel).GetTargetsReached())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// When the first value's Z is above 0, success is judged on this run's secondary progress
		/// reaching the secondary target; otherwise it is judged on the primary target and
		/// condition flags.
		/// </summary>
		public bool ChallengeIsCurrentlyComplete()
		{
			IChallengeModel currentModel = challengeController.GetCurrentModel();
			if (currentModel == null) return false;
			ChallengeData currentChallenge = currentModel.GetChallengeData();
			if (currentChallenge == null) return false;

			if (currentChallenge.values[0].z > 0)
			{
				if ((currentModel as ChallengeModel).GetSecondaryProgress() >= (currentModel as ChallengeModel).GetSecondaryTarget())
				{
					return true;
				}
			}
			else
			{
				if ((currentModel as ChallengeModel).GetTargetsReached())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A met condition always allows completion; an unmet one blocks it only when the
		/// challenge's named condition is of the Failure type.
		/// </summary>
		public bool ChallengeIsCompletable()
		{
			ChallengeModel model = challengeController.GetCurrentModel() as ChallengeModel;
			if (model.ConditionalTargetReached())
			{
				return true;
			}

			string conditionName = model.GetChallengeData().GetCondition();
			if (challengeSettings.GetChallengeCondition(conditionName).GetConditionType()
				== ChallengeConditionType.Failure)
			{
				return false;
			}

			return true;
		}
        #endregion
    }
}
