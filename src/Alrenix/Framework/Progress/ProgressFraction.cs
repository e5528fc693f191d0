namespace Alrenix.Framework.Progress
{
	/// <summary>
	/// Progress as completed over total, for example 3 of 10 challenges.
	/// </summary>
	public class ProgressFraction
	{
		public readonly int current;
		public readonly int total;

		public ProgressFraction(int current, int total)
		{
			this.current = current;
			this.total = total;
		}

		/// <summary>
		/// current / total, 0 when the total is 0.
		/// </summary>
		public float Fraction
		{
			get { return total > 0 ? (float)current / total : 0f; }
		}

		public override string ToString()
		{
			return current + "/" + total;
		}
	}
}
