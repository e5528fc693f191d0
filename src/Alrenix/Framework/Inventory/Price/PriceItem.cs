using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Framework.Inventory.Price
{
	/// <summary>
	/// A table of named prices, such as "IncreasePrice" and "MaxPrice".
	/// </summary>
	public class PriceItem : ScriptableObject
	{
		[System.Serializable]
		public class NamedPrice
		{
			public string name;
			public int price;
		}

		public List<NamedPrice> prices = new List<NamedPrice>();

		/// <summary>
		/// An unknown name logs an error and costs 0.
		/// </summary>
		public int GetPrice(string priceName)
		{
			foreach (NamedPrice namedPrice in prices)
			{
				if (namedPrice.name == priceName)
					return namedPrice.price;
			}
			Debug.LogError("PriceItem " + name + " has no price named " + priceName);
			return 0;
		}
	}
}
