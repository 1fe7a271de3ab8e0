using System.Collections.Generic;
using JallaTra.Core.Models;

namespace VelriDor
{
	/// <summary>
	/// The best price of a prop over a set of books.
	/// </summary>
	public class VIPropLines
	{
		/// <summary>
		/// Best over price among the books that carry the prop at its own line.
		/// </summary>
		public long TotalValue;
		/// <summary>
		/// True when TotalValue comes from a line equal to the prop's own value.
		/// </summary>
		public bool IsAtPropLine;
		/// <summary>
		/// Best price of a prop without a line (value 0).
		/// </summary>
		public long MLValue;
	}

	public static class VIPropFormatter
	{
		/// <summary>
		/// Looks up each book's line of the prop (comparison is keyed by the lower-cased book
		/// name) and keeps the highest over price: as a total when the prop has a line, as a
		/// moneyline when its value is 0. Null when none of the books carries the prop.
		/// </summary>
		public static VIPropLines combinedLinesForBooksProp(SAOOdds prop, List<SAOBookObject> books)
		{
			if (prop?.comparison == null || books == null)
			{
				return null;
			}
			VIPropLines lines = null;
			foreach (SAOBookObject book in books)
			{
				if (book?.name == null || !prop.comparison.TryGetValue(book.name.ToLower(), out SAOOdds line) || line?.over == null)
				{
					continue;
				}
				lines = lines ?? new VIPropLines();
				if (prop.value == 0)
				{
					if (lines.MLValue == 0 || line.over.Value > lines.MLValue)
					{
						lines.MLValue = line.over.Value;
					}
				}
				else if (line.value == prop.value && (lines.TotalValue == 0 || line.over.Value > lines.TotalValue))
				{
					lines.TotalValue = line.over.Value;
					lines.IsAtPropLine = true;
				}
			}
			return lines;
		}
	}
}
