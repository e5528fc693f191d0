using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// Drives the current challenge: binds its objective and condition events to the model, runs
    /// its completion check at the end of each run ("OnDeath"), and on completion pays the reward,
    /// moves to the next challenge and saves. Progress is saved after every completion check.
    /// </summary>
    public class ChallengeController
    {
        public const string RunEndEvent = "OnDeath";

        IChallengeModel currentModel;
        ChallengeView[] views;

        public ChallengeController(IChallengeModel model, ChallengeView[] views)
        {
            this.views = views;

            // A controller from an earlier start leaves its handlers in the static registry; they
            // are dropped before this one's are bound.
            ChallengeEventFactory<ChallengeController>.DeleteAll();
            ChallengeEventFactory<ChallengeController>.CreateEvent(RunEndEvent, new Handler<ChallengeController>((c, a) => c.OnRunEnd()), this);
            ChallengeEventFactory<ChallengeController>.CreateEvent(ChallengeEvents.onChallengeCompleteEvent, new Handler<ChallengeController>((c, a) => c.OnChallengeCompleted()), this);
            ChallengeEventFactory<ChallengeController>.CreateEvent(ChallengeEvents.onCompletionCheckEvent, new Handler<ChallengeController>((c, a) => c.OnCompletionChecked(a)), this);
            ChallengeEventFactory<ChallengeController>.RegisterAll();

            SetModel(model);
        }

        public IChallengeModel GetCurrentModel()
        {
            return currentModel;
        }

        /// <summary>
        /// A running challenge's number counts itself, so one fewer is done; the empty model
        /// already holds the completed count.
        /// </summary>
        public int GetChallengeCompleted()
        {
            if (currentModel is ChallengeModel)
                return currentModel.GetChallengeNumber() - 1;
            return currentModel.GetChallengeNumber();
        }

        /// <summary>
        /// Puts the challenge at index and iteration in place of the current one, under the same
        /// number. A skip starts it from nothing and notifies "OnHandleSkipEvent"; otherwise the
        /// current progress carries over.
        /// </summary>
        public void HandleGoToChallenge(int index, int iteration, bool skip)
        {
            ChallengeModel running = currentModel as ChallengeModel;
            int progress = skip || running == null ? 0 : running.GetProgress();
            GoTo(index, iteration, progress);
            if (skip)
                SingletonClass<GameEventManager>.Instance.Notify(ChallengeEvents.onHandleSkipEvent, new GameEventArgs(index, iteration));
        }

        public void ResetChallengeModel()
        {
            GoTo(currentModel.GetChallengeIndex(), currentModel.GetChallengeIteration(), 0);
        }

        public void SetViewsAllChallengesComplete()
        {
            foreach (ChallengeView view in views)
                view.SetAllChallengesComplete(currentModel.GetText());
        }

        void GoTo(int index, int iteration, int progress)
        {
            int number = GetChallengeCompleted() + 1;
            SetModel(Singleton<ChallengeManager>.Instance.GetNewChallengeModel(index, iteration, number, 0, progress));
            ChallengeModel running = currentModel as ChallengeModel;
            if (running != null)
                Singleton<ChallengeManager>.Instance.SaveChallenge(running.GetChallengeIndex(), running.GetChallengeIteration(), 0, running.GetProgress(), number);
        }

        /// <summary>
        /// Makes the model current, binds its objective and condition events and starts it. The
        /// condition's type sets the per-run defaults before the start applies them.
        /// </summary>
        void SetModel(IChallengeModel model)
        {
            currentModel = model;
            ChallengeEventFactory<ChallengeModel>.DeleteAll();

            ChallengeModel running = model as ChallengeModel;
            if (running == null)
                return;

            ChallengeData data = running.GetChallengeData();
            // The objective's event adds its first int argument to the progress, 1 when it has none.
            ChallengeEventFactory<ChallengeModel>.CreateEvent(data.GetEventName(),
                new Handler<ChallengeModel>((m, a) => m.UpdateProgress(a.GetArg(0) is int amount ? amount : 1)), running);

            ChallengeCondition condition = Singleton<ChallengeManager>.Instance.challengeSettings.GetChallengeCondition(data.GetCondition());
            if (condition != null)
            {
                ChallengeConditionType type = condition.GetConditionType();
                if (type == ChallengeConditionType.Success)
                    running.SetDefaultConditionValue(false);
                else if (type == ChallengeConditionType.StartProgress)
                    running.SetDefaultProgressAllowed(false);
                ChallengeEventFactory<ChallengeModel>.CreateEvent(condition.GetEventName(), new Handler<ChallengeModel>((m, a) => ApplyCondition(m, type)), running);
            }

            ChallengeEventFactory<ChallengeModel>.RegisterAll();
            running.StartChallenge();
        }

        void OnRunEnd()
        {
            ChallengeModel running = currentModel as ChallengeModel;
            if (running != null)
                running.CompletionCheck();
        }

        /// <summary>
        /// Pays the completed challenge's reward and moves on to the next index; past the last
        /// challenge this is the empty model, which puts everything into the all-complete state.
        /// </summary>
        void OnChallengeCompleted()
        {
            ChallengeModel completed = currentModel as ChallengeModel;
            if (completed == null)
                return;

            ChallengeManager manager = Singleton<ChallengeManager>.Instance;
            manager.InvokeChallengeReward(completed.GetChallengeNumber());
            manager.SavePreviousChallenge(completed.GetXYZValues());

            int number = completed.GetChallengeNumber() + 1;
            IChallengeModel next = manager.GetNewChallengeModel(completed.GetChallengeIndex() + 1, completed.GetChallengeIteration(), number, 0, 0);
            manager.SaveChallenge(next.GetChallengeIndex(), next.GetChallengeIteration(), 0, 0, number);
            SetModel(next);

            if (next is EmptyChallengeModel)
            {
                manager.SetAllChallengesComplete(true);
                SetViewsAllChallengesComplete();
            }
        }

        /// <summary>
        /// The check's args are index, iteration, dynamic value, progress and number, the order
        /// SaveChallenge takes.
        /// </summary>
        void OnCompletionChecked(GameEventArgs args)
        {
            Singleton<ChallengeManager>.Instance.SaveChallenge((int)args.GetArg(0), (int)args.GetArg(1), (int)args.GetArg(2), (int)args.GetArg(3), (int)args.GetArg(4));
        }

        /// <summary>
        /// What a condition's event does to the run it happens in.
        /// </summary>
        static void ApplyCondition(ChallengeModel model, ChallengeConditionType type)
        {
            switch (type)
            {
                case ChallengeConditionType.Failure:
                    model.SetConditionReached(false);
                    break;
                case ChallengeConditionType.Success:
                    model.SetConditionReached(true);
                    break;
                case ChallengeConditionType.StopProgress:
                    model.ToggleProgressAllowed(false);
                    break;
                case ChallengeConditionType.StartProgress:
                    model.ToggleProgressAllowed(true);
                    break;
            }
        }

        /// <summary>
        /// Runs its action on the receiver it is bound to.
        /// </summary>
        class Handler<T> : IChallengeEventHandler<T>
        {
            System.Action<T, GameEventArgs> action;
            T receiver;

            public Handler(System.Action<T, GameEventArgs> action)
            {
                this.action = action;
            }

            public void CreateEvent(T receiver)
            {
                this.receiver = receiver;
            }

            public void ExecuteEvent(object sender, GameEventArgs args)
            {
                action(receiver, args);
            }
        }
    }
}
