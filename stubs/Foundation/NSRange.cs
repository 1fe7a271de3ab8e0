// Stand-in for Apple's Foundation (iOS): a range of characters.
using System;

namespace Foundation
{
	public partial struct NSRange
	{
		public nint Location, Length;

		public NSRange(nint start, nint len) { Location = start; Length = len; }
	}
}
