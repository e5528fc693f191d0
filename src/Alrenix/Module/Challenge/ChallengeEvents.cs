/*
 * Holds the event names that challenge code passes to GameEventManager, so publishers and
 * subscribers share one string per event.
 */
namespace Alrenix.Module.Challenge
{
    public class ChallengeEvents
    {
        public const string onChallengeCreatedEvent = "OnChallengeCreatedEvent";
        public const string onProgressChangedEvent = "OnProgressChangedEvent";
        public const string onInGameChallengeCompleteEvent = "OnInGameChallengeCompleteEvent";
        public const string onChallengeCompleteEvent = "OnChallengeCompleted";
        public const string onCompletionCheckEvent = "OnCompletionCheckEvent";
        public const string onHandleSkipEvent = "OnHandleSkipEvent";
        /// <summary>
        /// Matches the name that ChallengeProgress.GetProgressName returns.
        /// </summary>
        public const string onChallengeCompletedProgress = "Challenge";
    }
}
