namespace Alrenix.Framework.Stats
{
    /// <summary>
    /// A stat's current whole-number value.
    /// </summary>
    public class StatValue
    {
        int value;

        public T GetValue<T>()
        {
            return (T)(object)value;
        }

        internal void SetValue(int newValue)
        {
            value = newValue;
        }
    }
}
