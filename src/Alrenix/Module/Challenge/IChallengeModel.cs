namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// The current challenge as the manager and controller see it: a real ChallengeModel, or an
    /// EmptyChallengeModel once every challenge is done.
    /// </summary>
    public interface IChallengeModel
    {
        ChallengeData GetChallengeData();
        int GetChallengeIndex();
        int GetChallengeIteration();
        int GetChallengeNumber();
        string GetText();
    }
}
