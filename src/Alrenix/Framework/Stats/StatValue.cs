using System;
using System.Globalization;

namespace Alrenix.Framework.Stats
{
	/// <summary>
	/// A stat's current whole-number value, read as the type the caller asks for.
	/// </summary>
	public class StatValue
	{
		int value;

		public T GetValue<T>()
		{
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		internal void SetValue(int newValue)
		{
			value = newValue;
		}
	}
}
