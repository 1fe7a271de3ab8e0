// Stand-in for Apple's Foundation (iOS): a row (or item) in a section of a table or collection view.
using System;

namespace Foundation
{
	public partial class NSIndexPath : NSObject
	{
		NSIndexPath(nint row, nint section) { Row = (int)row; Section = (int)section; }

		public static NSIndexPath FromRowSection(nint row, nint section) => new NSIndexPath(row, section);

		// int, not nint: the callers index lists and assign ints with them as they stand.
		public int Row { get; }
		public int Section { get; }
		public int Item => Row;

		public override bool Equals(object obj) => obj is NSIndexPath p && p.Row == Row && p.Section == Section;
		public override int GetHashCode() => HashCode.Combine(Row, Section);
		public override string ToString() => $"{Section}.{Row}";
	}
}
