/*
 * Holds the views for a game matchup header: color shapes, hashtag, mascot and record labels, and
 * logos for the home and away teams, plus date and channel labels.
 */
using Microsoft.Maui.Graphics;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using System.Net.Http;
using Foundation;
using Firebase.Analytics;
using Microsoft.Maui.Devices;
using JallaTra.Core.Push;
using UIKit;
using UserNotifications;
using Microsoft.Maui;

namespace ZenteTec
{
    public class SAOMatchupHeader
    {
		private CustomShapeView home_primary, home_secondary, away_primary, away_secondary;
		private UIView matchupView = new UIView();
		private UILabel away_hashtag = new UILabel();
		private UILabel away_mascot = new UILabel();
		private UILabel away_record = new UILabel();
		private UILabel home_hashtag = new UILabel();
		private UILabel home_mascot = new UILabel();
		private UILabel home_record = new UILabel();
		private UIImageView away_logo = new UIImageView();
		private UIImageView home_logo = new UIImageView();
		private UILabel gamedate = new UILabel();
		private UILabel channel = new UILabel();
        public SAOMatchupHeader()
        {
        }
        /// <summary>
        /// Does not read the game argument and returns the same matchupView instance on every call.
        /// </summary>
        public UIView getMatchupView(SAOGame game){
            return matchupView;
        }
    }
}
