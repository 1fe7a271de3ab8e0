/*
 * Holds a string-keyed map of error entries whose values can be any type.
 */
using System.Collections.Generic;

namespace ZenteTec
{
	public class ErrorObject
	{
		public Dictionary<string, object> errors { get; set; }
	}
}
