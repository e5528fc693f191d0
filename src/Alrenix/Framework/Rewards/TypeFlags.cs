/*
 * Bit flags describing a reward type; values combine with bitwise OR.
 */
namespace Alrenix.Framework.Rewards
{
    [System.Flags]
    public enum TypeFlags
    {
        None = 0,
        AllowRanges = 1
    }
}
