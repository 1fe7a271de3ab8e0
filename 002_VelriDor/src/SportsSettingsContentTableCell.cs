/*
 * Defines a table cell that shows one sport's hashtag next to a switch, where toggling the switch
 * edits the subscription list held on the owning data source. UpdateCell binds a sport and sets
 * the switch from whether the given list contains its hashtag. The switch's ValueChanged handler
 * calls updateSubscription, which writes the change into dataSource.sportsList. Callers must
 * assign dataSource and call UpdateCell before the switch can be toggled.
 */
using System;

using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using JallaTra.Core.Models;
using JallaTra.Core;
using JallaTra.Core.Networking;
using JallaTra.Core.Push;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VelriDor
{
    public class SportsSettingsContentTableCell : UITableViewCell
    {
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public SportsSettingsContentTableCell(Foundation.NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            sportLabel = new UILabel();
            sportLabel.Text = "";
            sportLabel.TextAlignment = UITextAlignment.Left;
            sportLabel.TextColor = UIColor.DarkText;
            sportLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold);
            sportLabel.Lines = 1;

            line = new UIView();
            line.BackgroundColor = UIColor.LightGray;

            subscribe_switch = new UISwitch();
            subscribe_switch.OnTintColor = Constants.Color.SAOLightAccent;
            // The handler captures this cell, so a reused cell keeps it and acts on whichever
            // sport UpdateCell bound last.
            subscribe_switch.ValueChanged += (sender, e) => { updateSubscription(); };

            ContentView.AddSubviews(new UIView[] {
                sportLabel,
                line,
                subscribe_switch
            });
        }

        public UIView line;
        public UILabel sportLabel;
        public UISwitch subscribe_switch;
        public SportsSettingsTableDataSource dataSource;
        Sport thisSport;

        public void UpdateCell(Sport sport, List<string> sportsList)
        {
            thisSport = sport;
            sportLabel.Text = sport.Hashtag;

            // A null list counts as no subscriptions, so the switch is turned off.
            if(sportsList != null && sportsList.Contains(sport.Hashtag))
            {
                subscribe_switch.On = true;
            }
            else
            {
                subscribe_switch.On = false;
            }
        }

        static UIActivityIndicatorView ShowHUD(UIView view, string title, string message)
        {
            return new UIActivityIndicatorView();
        }

        void updateSubscription()
        {
            // The list is created on the first toggle when the data source holds none yet.
            if (dataSource.sportsList == null)
            {
                dataSource.sportsList = new List<string>();
            }
            // Removing before adding keeps toggles from appending repeats: with ["#A"], switching
            // off gives [], and switching on again gives ["#A"]. Remove returns false without
            // throwing when the tag is absent.
            dataSource.sportsList.Remove(thisSport.Hashtag);
            if (subscribe_switch.On)
            {
                dataSource.sportsList.Add(thisSport.Hashtag);
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // Draws a half-point separator along the bottom edge of the content view.
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 0.5, ContentView.Frame.Size.Width, 0.5);
            sportLabel.Frame = new CGRect(90, 10, ContentView.Frame.Size.Width - 20, 31);
            // The switch spans x 30 to 81, and the label starts at 90, leaving a 9-point gap.
            subscribe_switch.Frame = new CGRect(30, 10, 51, 31);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
