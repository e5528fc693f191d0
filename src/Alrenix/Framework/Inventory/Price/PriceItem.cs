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

        public int GetPrice(string priceName)
        {
            return prices.Find(p => p.name == priceName).price;
        }
    }
}
