/*
 * A table source that lists a game's odds markets as 60-point rows in one section under a 30-point
 * header. The constructor keeps the gib and books dictionaries and builds an SAOPremiumPickOdds
 * panel, which it adds hidden to the parent view. Callers then assign propList, thisGame and the
 * isSpread/isTotal flags; GetCell hands each entry and the game to its cell. RowSelected wraps the
 * tapped entry in a one-market SAOMarketOddsData plus an expert pick, passes them to the panel and
 * shows it.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using ZenteTec;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Newtonsoft.Json;
using ModernHttpClient;
using System.Collections.Generic;
namespace VelriDor
{
    public class SAOMatchupsGamePropsTableDataSource : UITableViewSource
    {
		public UIViewController parent;
		/// <summary>
		/// Starts empty, so the table reports zero rows until a caller assigns a list.
		/// </summary>
		public List<SAOOdds> propList = new List<SAOOdds>();
		public SAOPremiumPickOdds oddsView;
		public SAOGame thisGame;
		/// <summary>
		/// Checked before isTotal in the header, so SPREAD wins if both are true; with both false
		/// only EVENT and ODDS appear.
		/// </summary>
		public bool isSpread;
		public bool isTotal;


		Dictionary<string, SAOGibObject> oddsCompareGib;
		Dictionary<string, SAOBookObject> mybooks;
		public SAOMatchupsGamePropsTableDataSource(UIViewController main, Dictionary<string, SAOGibObject> gib, Dictionary<string,SAOBookObject> books)
		{
			oddsCompareGib = gib;
			parent = main;
			mybooks = books;
			// The panel starts at the parent's top-left and is 90 points shorter than the parent,
			// leaving its bottom 90 points uncovered.
			oddsView = new SAOPremiumPickOdds((float)parent.View.Frame.Size.Width, (float)parent.View.Frame.Size.Height-90);
			oddsView.view.Frame = new CoreGraphics.CGRect(0, 0, parent.View.Frame.Size.Width, parent.View.Frame.Size.Height-90);
			parent.View.AddSubview(oddsView.view);
			// Stays hidden until a row is selected.
			oddsView.view.Hidden = true;
        }
		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return propList.Count;
		}
		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}
		public override  UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			NSString cellIdentifier = (NSString)"SAOMatchupsGamePropsTableCell";

			//if there are no cells to reuse , create a new one ELSE reuse it
			SAOMatchupsGamePropsTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOMatchupsGamePropsTableCell;
			if (cell == null)
			{
				cell = new SAOMatchupsGamePropsTableCell(cellIdentifier);
			}
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// thisGame is passed as it stands, so it should be set before the table first loads.
			cell.UpdateCell(propList[indexPath.Row], thisGame);
			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
			
			//deselect the row, do the thing
			tableView.DeselectRow(indexPath, false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
		
			// An empty update pair makes the table refresh its row layout without changing any
			// data.
			tableView.BeginUpdates();
			tableView.EndUpdates();

			// Skips the panel when the tapped row index is at or past the end of the current list.
			if(propList.Count > indexPath.Row){
				SAOOddsCompareExpertPick thisPick = setupExpertPick(propList[indexPath.Row]); 
				var newDatum = new SAOMarketOddsData();
				
				newDatum.this_event = thisGame;
				newDatum.books = mybooks;
				newDatum.markets = new List<SAOOdds>();
				// The panel receives only the tapped market, so it shows one market at a time.
				newDatum.markets.Add(propList[indexPath.Row]);
				oddsView.getWidgetUI(newDatum, thisPick,oddsCompareGib, thisGame);
				oddsView.view.Hidden = false;	
			}			
        }

		/// <summary>
		/// Player fields are blank and player_prop is false because these rows are game-level
		/// markets; type carries the market's stat. thisGame must be non-null here or reading its
		/// id throws.
		/// </summary>
		SAOOddsCompareExpertPick setupExpertPick(SAOOdds odds){
			return new SAOOddsCompareExpertPick{
                game_id = thisGame.id.ToString(),
                player = "",
                player_prop = false,
                sport = thisGame.sport,
                type = odds.stat
            };
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return 60;
		}

		/// <summary>
		/// Matches GetHeightForRow, so the estimate never differs from the real row height.
		/// </summary>
		public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
		{
			return 60;
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			// Height 30 matches GetHeightForHeader.
			var viewSize = new CGRect(0, 0, tableView.Frame.Size.Width, 30);
			var headerView = new UIView(viewSize);

			//EVENT
			UILabel eventLabel = new UILabel();
			eventLabel = new UILabel();
			eventLabel.Text = "EVENT";
			eventLabel.TextAlignment = UITextAlignment.Left;
			eventLabel.TextColor = Constants.Color.SAOLosingScore;
			eventLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
			eventLabel.Lines = 1;

			eventLabel.Frame = new CGRect(10, 0, 100, 30);
			headerView.AddSubview(eventLabel);

			//odds
			UILabel oddsLabel = new UILabel();
			oddsLabel = new UILabel();
			oddsLabel.Text = "ODDS";
			oddsLabel.TextAlignment = UITextAlignment.Right;
			oddsLabel.TextColor = Constants.Color.SAOLosingScore;
			oddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
			oddsLabel.Lines = 1;

			// Right edge sits 10 points in from the table edge; at width 375 the label spans x 315
			// to 365.
			oddsLabel.Frame = new CGRect(tableView.Frame.Size.Width - 60, 0, 50, 30);
			headerView.AddSubview(oddsLabel);

			if(isSpread){
				UILabel spreadLabel = new UILabel();
				spreadLabel = new UILabel();
				spreadLabel.Text = "SPREAD";
				spreadLabel.TextAlignment = UITextAlignment.Right;
				spreadLabel.TextColor = Constants.Color.SAOLosingScore;
				spreadLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
				spreadLabel.Lines = 1;

				// Sits just left of ODDS with a 5-point gap; at width 375 it spans 260 to 310.
				spreadLabel.Frame = new CGRect(tableView.Frame.Size.Width - 115, 0, 50, 30);
				headerView.AddSubview(spreadLabel);
			} else if(isTotal){
				UILabel totalLabel = new UILabel();
				totalLabel = new UILabel();
				totalLabel.Text = "TOTAL";
				totalLabel.TextAlignment = UITextAlignment.Right;
				totalLabel.TextColor = Constants.Color.SAOLosingScore;
				totalLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
				totalLabel.Lines = 1;

				// Wider and further left than SPREAD; at width 375 it spans 235 to 295.
				totalLabel.Frame = new CGRect(tableView.Frame.Size.Width - 140, 0, 60, 30);
				headerView.AddSubview(totalLabel);
			}
		



			//Border
			var borderView = new UIView();
			borderView.BackgroundColor = Constants.Color.SAOLightGray;
			// At y 29 and 1 point tall, this forms the header's bottom line.
			borderView.Frame = new CGRect(0, 29, tableView.Frame.Size.Width, 1);
			headerView.AddSubview(borderView);

			return headerView;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			return 30;
		}

	}
}
