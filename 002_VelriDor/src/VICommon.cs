using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;

namespace VelriDor
{
	/// <summary>
	/// Values shared by the screens.
	/// </summary>
	public static class VICommon
	{
		/// <summary>
		/// The books that the books feed marks as default.
		/// </summary>
		public static IEnumerable<SAOBookObject> SAODefaultBooks => DataManager.Manager.allBooksList?.Where(arg => arg.@default) ?? Enumerable.Empty<SAOBookObject>();
	}
}
