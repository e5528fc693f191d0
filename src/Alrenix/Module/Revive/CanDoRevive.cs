namespace Alrenix.Module.Revive
{
    /// <summary>
    /// Why a revive is offered: plainly, because the high score is close, or because the current
    /// challenge is close.
    /// </summary>
    public enum CanDoRevive
    {
        Yes,
        YesHighScore,
        YesChallenge
    }
}
