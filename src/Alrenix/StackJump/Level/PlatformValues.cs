namespace Alrenix.StackJump.Level
{
    /// <summary>
    /// Timing of one block on the run's clock: it sets off DelayAfterLevelStart seconds after the
    /// start, Distance away on the side of Direction (-1 left, 1 right), and takes TimeToTravel
    /// (Distance / Speed) to reach its place; Delay is the interval to the next block.
    /// </summary>
    public class PlatformValues
    {
        public float Speed;
        public float Delay;
        public float Direction;
        public float DelayAfterLevelStart;
        public float Distance;
        public float TimeToTravel;
    }
}
