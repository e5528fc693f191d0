using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Framework.Stats
{
	/// <summary>
	/// Stat definitions: StatManager adds these to (or replaces by name among) its built-in stats.
	/// </summary>
	public class StatsData : ScriptableObject
	{
		public List<Stat> Stats = new List<Stat>();
	}
}
