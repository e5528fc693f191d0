namespace Alrenix.Framework.Progress
{
    /// <summary>
    /// Progress as completed over total, for example 3 of 10 challenges.
    /// </summary>
    public class ProgressFraction
    {
        readonly int current;
        readonly int total;

        public ProgressFraction(int current, int total)
        {
            this.current = current;
            this.total = total;
        }

        public override string ToString()
        {
            return current + "/" + total;
        }
    }
}
