// Stand-in for Apple's Foundation (iOS): a row (or item) in a section of a table or collection view.
using System;

namespace Foundation
{
	public partial class NSIndexPath : NSObject
	{
		NSIndexPath(nint row, nint section) { Row = row; Section = section; }

		public static NSIndexPath FromRowSection(nint row, nint section) => new NSIndexPath(row, section);
		public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath(item, section);

		public nint Row { get; }
		public nint Section { get; }
		public nint Item => Row;

		public override bool Equals(object obj) => obj is NSIndexPath p && p.Row == Row && p.Section == Section;
		public override int GetHashCode() => HashCode.Combine(Row, Section);
		public override string ToString() => $"{Section}.{Row}";
	}
}
