/*
 * Bet-slip callbacks: a bet was clicked, with an expert flag string defaulting to "false", or slip
 * data changed.
 */
using Foundation;
using UIKit;

using JallaTra.Core.Models;
using System.Net.Http;
using RestSharp;
using Newtonsoft.Json;

namespace ZenteTec
{
	public interface IBetSlipChangeListener
	{
		void betClicked(SAOParlayMarket bet, string bet_expert = "false");

		void betslipDataChanged();

	}
}
