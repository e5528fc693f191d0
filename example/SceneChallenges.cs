/*
 * Sets up the challenges. A ChallengeSettings asset gets six challenges, each built by Challenge,
 * with their flags then set by list index. It also gets two coin rewards and one failure
 * condition, and is handed to a ChallengeManager on Systems alongside progress, tracking and audio
 * components. The method then adds the main menu's challenge bar and the currency reward text
 * under Canvas. Because it reads Systems, MainMenu and Canvas, Build must run BuildSystems and
 * BuildMenus before it.
 */
using System.Collections.Generic;
using Alrenix.Framework;
using Alrenix.Framework.Inventory.Currency;
using Alrenix.Framework.Progress;
using Alrenix.Framework.Rewards;
using Alrenix.Module.Challenge;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class Scene
    {
        /// <summary>
        /// The challenges in play order, their rewards and conditions, the main menu's challenge
        /// bar, the reward text and the currency's sound and tracking.
        /// </summary>
        partial void BuildChallenges()
        {
            ChallengeSettings settings = ScriptableObject.CreateInstance<ChallengeSettings>();
            settings.name = "ChallengeSettings";
            settings.challenges = new List<ChallengeData> {
                // Its second iteration comes round after the last challenge.
                Challenge("PerfectRun", "OnPerfectJump", "Make {X} perfect jumps in one run", new Vector3(2, 0, 0), new Vector3(3, 0, 0)),
                Challenge("JumpTotal", "OnJump", "Jump {X} times", new Vector3(3, 0, 0)),
                Challenge("CleanRun", "OnJump", "Jump {X} times in one run without a perfect jump", new Vector3(2, 0, 0)),
                Challenge("ExactJumps", "OnJump", "Jump exactly {X} times in a run", new Vector3(3, 0, 0)),
                Challenge("RunsInARow", "OnScoreIncrease", "Score {X} in {Z} runs in a row", new Vector3(1, 0, 2)),
                Challenge("BeatBest", "OnScoreIncrease", "Score {X} in one run", new Vector3(1, 0, 0)),
            };
            // Flags are set by index after the list is built, so reordering the list above moves
            // them onto other challenges.
            settings.challenges[0].inOneRun = true;
            settings.challenges[2].inOneRun = true;
            // This name must match a conditionName in settings.conditions below.
            settings.challenges[2].condition = "NoPerfectJump";
            settings.challenges[3].exactValue = true;
            settings.challenges[4].inARow = true;
            // Dynamic: the target is one above the best score when the challenge is created.
            settings.challenges[5].inOneRun = true;
            settings.challenges[5].challengeType = 1;
            settings.challenges[5].dynamicStat = "TopScore";
            settings.maxChallengeAmount = 7;
            CurrencyRewardType coins = ScriptableObject.CreateInstance<CurrencyRewardType>();
            coins.name = "CurrencyReward";
            // Both rewards pay out in the same coin reward type, 20 and 50 respectively.
            settings.rewards = new List<ChallengeReward> {
                new ChallengeReward(1, new Reward(coins, 20)),
                new ChallengeReward(3, new Reward(coins, 50)),
            };
            settings.conditions = new List<ChallengeCondition> {
                new ChallengeCondition { conditionName = "NoPerfectJump", eventName = "OnPerfectJump", conditionType = ChallengeConditionType.Failure },
            };
            settings.IncludeInProgress = true;

            // The settings asset is only handed over here, after every field on it has been set.
            Systems.AddComponent<ChallengeManager>().challengeSettings = settings;
            Systems.AddComponent<ProgressManager>();
            Systems.AddComponent<ChallengeProgress>().ID = "Challenges";
            Systems.AddComponent<AnalyticsTracker>();
            Systems.AddComponent<AudioStatEventTrigger>();

            // The bar is a child of the main menu, so it is switched on with Canvas.
            GameObject bar = Child(MainMenu.gameObject, "ChallengeBar");
            MenuChallengeBar menuBar = bar.AddComponent<MenuChallengeBar>();
            Image background = bar.AddComponent<Image>();
            // This one fill Image serves both as the bar's fill graphic and as the view's progress
            // fill.
            Image fill = Child(bar, "ChallengeFill").AddComponent<Image>();
            menuBar.backgroundGraphics = new Graphic[] { background };
            menuBar.fillGraphics = new Graphic[] { fill };
            ChallengeView view = bar.AddComponent<ChallengeView>();
            view.challengeText = Label(bar, "ChallengeText");
            view.progressText = Label(bar, "ChallengeProgress");
            view.progressFill = fill;

            GameObject reward = Child(Canvas, "CurrencyRewardText");
            CurrencyRewardText rewardText = reward.AddComponent<CurrencyRewardText>();
            rewardText.content = Child(reward, "RewardContent");
            rewardText.currencyReward = Label(rewardText.content, "CurrencyReward");
            Tween(rewardText.content, "", DOTweenAnimationType.Move, new Vector3(0, 60, 0), 0.5f);
            Child(rewardText.content, "RewardSparkle").AddComponent<ParticleSystem>();
            rewardText.content.AddComponent<AutoDeactivateGameObject>().activateAfterSeconds = 5;
            // The content starts hidden and stays off when Canvas is switched on, until something
            // activates it.
            rewardText.content.SetActive(false);
        }

        static ChallengeData Challenge(string name, string eventName, string text, params Vector3[] values)
        {
            ChallengeData data = ScriptableObject.CreateInstance<ChallengeData>();
            data.name = name;
            // The objective takes the challenge's name.
            data.objective = new ChallengeObjective { objectiveName = name, eventName = eventName };
            data.challengeText = text;
            // params packs the trailing vectors into an array. PerfectRun passes two, and every
            // other challenge passes one.
            data.values = values;
            return data;
        }
    }
}
