namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// What a condition's event does to the current run: Failure fails it, Success must happen
    /// for it to count, StopProgress stops progress for the rest of the run, StartProgress lets
    /// progress count only after it.
    /// </summary>
    public enum ChallengeConditionType
    {
        Failure,
        Success,
        StopProgress,
        StartProgress
    }
}
