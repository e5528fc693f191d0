namespace Alrenix.StackJump.Gameplay
{
    /// <summary>
    /// Names the saved score an indicator stands for.
    /// </summary>
    public class ScoreIndicator
    {
        public enum IndicatorStat
        {
            AverageScore,
            Highscore,
            PreviousScore,
            TodaysBest
        }
    }
}
