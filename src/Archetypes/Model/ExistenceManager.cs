using System;
using openehr.common_libs.basic;

namespace MinoTia.Archetypes.Model
{
    /// <summary>
	/// Class ExistenceManager
	/// </summary>
	[Serializable]
	public class ExistenceManager
	{
		/// <summary>
		/// Gets the existence.
		/// </summary>
		/// <param name="existence">The existence.</param>
		/// <returns></returns>
		public static Existence GetExistence(INTERVAL_INTEGER_32 existence)
		{
			// A lower bound of 1 means Mandatory regardless of the upper bound.
			if (existence.lower() == 1) return Existence.Mandatory;
			// Reached only when the lower bound is not 1; an included upper bound of 1 (such as
			// 0..1) means Optional, anything else None.
			if (existence.upper_included() && existence.upper() == 1) return Existence.Optional;
			return Existence.None;
		}
	}

}
