using System.Collections.Generic;
using RestSharp;
using RestSharp.Serializers;

namespace VelriDor
{
	/// <summary>
	/// Error body from the API, keyed by the error's name or field.
	/// </summary>
	public class ErrorObject
	{
		public Dictionary<string, object> errors { get; set; }
	}
}
