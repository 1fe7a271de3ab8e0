using Foundation;
using UIKit;

using JallaTra.Core.Models;
using AppsFlyerBinding;
using System.Net.Http;
using RestSharp;
using Newtonsoft.Json;

namespace ZenteTec
{
	public interface IBetSlipChangeListener
	{
		/// <summary>
		/// Called once the bet slip has changed, so that implementers can refresh whatever depends
		/// on it.
		/// </summary>
		void OnBetSlipChanged();
	}
}
