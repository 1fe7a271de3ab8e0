/*
 * Builds a horizontal strip of buttons in gameScroll and loads data for whichever one is tapped.
 * The strip has two fixed mode buttons (all games, picks) followed by one button per game in
 * myData.data, after myData.data has been sorted. A mode button shows allView and runs getAllData
 * on a background task. A game button shows singleGameView, stores its index in
 * currentSelectedGame and runs getData on a background task; getData fetches the matchup, stores
 * it in root, then renders the game and the betslip text on the main thread. Button index i, the
 * button's Tag and myData.data[i] all refer to the same game, so the sort must happen before the
 * buttons are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using UIKit;

namespace ZenteTec {
    public partial class SAOZenteTecView : RGViewController {
        #region -- Set Game List -- 

        /// <summary>
        /// Rebuilds the strip from scratch on the main thread. Clearing gameButtonsList and
        /// removing every subview of gameScroll first keeps list indices in step with the freshly
        /// created buttons.
        /// </summary>
        void setupGames() {
            BeginInvokeOnMainThread(() => {
                gameButtonsList.Clear();
                // startPoint is the x position of the next button. Each button is 87 wide plus an
                // 8 gap, so it advances by 95: the all button sits at 8, picks at 103 and the
                // first game at 198.
                float startPoint = 8.0f;
                foreach (var ViewToRemove in gameScroll.Subviews) {
                    ViewToRemove.RemoveFromSuperview();
                }
                startPoint = 8;

                //All Button
                UIButton picks_button = new UIButton();
                UIButton zenteTec_button = new UIButton();
                zenteTec_button.SetBackgroundImage(UIImage.FromBundle("home_off"), UIControlState.Normal);
                zenteTec_button.Layer.BorderWidth = 1;
                zenteTec_button.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
                zenteTec_button.BackgroundColor = UIColor.White;
                zenteTec_button.Frame = new CGRect(startPoint, 20, 87, 37);
                zenteTec_button.Layer.CornerRadius = 3;
                zenteTec_button.Layer.MasksToBounds = true;
                startPoint += 95;
                gameScroll.AddSubview(zenteTec_button);
                // Resets every game button to its open or closed background and removes its
                // border. It then gives this mode button the accent border and reloads all games
                // with getAllData(false), off the main thread.
                zenteTec_button.TouchUpInside += (sender, e) => {
                    setScreen($"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}", $"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}");
                    allView.Hidden = false;
                    singleGameView.Hidden = true;
                    currentSelectedGame = -1;
                    for (int i = 0; i < gameButtonsList.Count; i++) {
                        if (myData.data[i].state.ToLower().Equals("pregame") && !myData.data[i].status.state.ToLower().Equals("postponed")) {
                            gameButtonsList[i].BackgroundColor = UIColor.White;
                        } else {
                            gameButtonsList[i].BackgroundColor = Constants.Color.SAOLightGray;
                        }
                        gameButtonsList[i].Layer.BorderColor = UIColor.Clear.CGColor;
                    }
                    BeginInvokeOnMainThread(() => {
                        zenteTec_button.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
                        picks_button.Layer.BorderColor = UIColor.Clear.CGColor;
                        hud = ShowHUD(View, "Please Wait", "Loading");
                    });
                    Task.Run(() => {
                        getAllData(false);
                    });
                };
                picks_button.SetBackgroundImage(UIImage.FromBundle("piq_picks"), UIControlState.Normal);
                picks_button.Layer.BorderWidth = 1;
                picks_button.Layer.BorderColor = UIColor.Clear.CGColor;
                picks_button.Frame = new CGRect(startPoint, 20, 87, 37);
                picks_button.Layer.CornerRadius = 3;
                picks_button.Layer.MasksToBounds = true;
                startPoint += 95;
                gameScroll.AddSubview(picks_button);
                // Same reset as the all button, but highlights picks_button and loads with
                // getAllData(true).
                picks_button.TouchUpInside += (sender, e) => {
                    setScreen($"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}", $"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}");
                    allView.Hidden = false;
                    singleGameView.Hidden = true;
                    currentSelectedGame = -1;
                    BeginInvokeOnMainThread(() => {
                        for (int i = 0; i < gameButtonsList.Count; i++) {
                            if (myData.data[i].state.ToLower().Equals("pregame") && !myData.data[i].status.state.ToLower().Equals("postponed")) {
                                gameButtonsList[i].BackgroundColor = UIColor.White;
                            } else {
                                gameButtonsList[i].BackgroundColor = Constants.Color.SAOLightGray;
                            }
                            gameButtonsList[i].Layer.BorderColor = UIColor.Clear.CGColor;
                        }
                        zenteTec_button.Layer.BorderColor = UIColor.Clear.CGColor;
                        picks_button.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
                        hud = ShowHUD(View, "Please Wait", "Loading");
                    });
                    Task.Run(() => {
                        getAllData(true);
                    });
                };
                // Counts the game buttons created so far. Its value becomes the button Tag, which
                // equals the game's index in both myData.data and gameButtonsList.
                int i2 = 0;
                if (myData?.data != null) {
                    if (myData?.data.Count > 0) {
                        // OrderByDescending on a bool puts true first, so games that are pregame
                        // and not postponed come before the rest. Ties are then ordered by date
                        // and by home rotation. For example, an open game tonight sorts ahead of a
                        // finished game from earlier. The result is written back to myData.data so
                        // handlers that index myData.data[i] see the same order as the buttons.
                        myData.data = myData.data.OrderByDescending((arg) => arg.state.ToLower().Equals("pregame") && !arg.status.state.ToLower().Equals("postponed")).ThenBy((arg) => arg?.date).ThenBy((arg2) => arg2?.home?.rotation).ToList();
                        foreach (var game in myData?.data) {
                            UIButton game_button = new UIButton();

                            float grayButtonWidth = 87;
                            nfloat leftPos = 8;
                            // White marks a game still open for picks (pregame and not postponed);
                            // every other state gets the light gray background.
                            if (game.state.ToLower().Equals("pregame") && !game.status.state.ToLower().Equals("postponed")) {
                                game_button.BackgroundColor = UIColor.White;
                            } else {
                                game_button.BackgroundColor = Constants.Color.SAOLightGray;
                            }
                            // Every game button is 87 by 37 at y 20. Only x changes, driven by
                            // startPoint.
                            game_button.Frame = new CGRect(startPoint, 20, grayButtonWidth, 37);

                            game_button.Tag = i2;
                            game_button.Layer.CornerRadius = 3;
                            game_button.Layer.MasksToBounds = true;
                            game_button.Layer.BorderWidth = 1;
                            game_button.Layer.BorderColor = UIColor.Clear.CGColor;

                            UILabel away_at_home_text = new UILabel();
                            away_at_home_text.Text = $"{game?.away?.hashtag} @ {game?.home?.hashtag}";
                            away_at_home_text.TextColor = UIColor.Black;
                            away_at_home_text.Font = UIFont.BoldSystemFontOfSize(12);
                            // leftPos is the inset inside the button. The matchup label sits at y
                            // 5 and the time label below it at y 20.
                            away_at_home_text.Frame = new CGRect(leftPos, 5, 80, 15);
                            away_at_home_text.TextAlignment = UITextAlignment.Left;
                            game_button.AddSubview(away_at_home_text);

                            UILabel dateTimeText = new UILabel();
                            // game.date is a Unix timestamp. It is shown as month without a
                            // leading zero, a two-digit day, then 12-hour time with AM/PM.
                            DateTime theDate = AppHelper.UnixTimeStampToDateTime(game.date);
                            dateTimeText.Text = $"{theDate.ToString("M/dd")} {theDate.ToString("h:mm tt")}";
                            dateTimeText.Font = UIFont.SystemFontOfSize(10);
                            dateTimeText.TextColor = UIColor.Clear.FromHexString("A5A6A7");
                            dateTimeText.Frame = new CGRect(leftPos, 20, 80, 12);
                            dateTimeText.TextAlignment = UITextAlignment.Left;
                            game_button.AddSubview(dateTimeText);

                            gameScroll.AddSubview(game_button);

                            startPoint += 95;
                            i2++; // This is used to define tagID
                            gameButtonsList.Add(game_button);
                            gameTeamsList.Add(away_at_home_text);
                            gameTimeList.Add(dateTimeText);
                            // The sender's Tag gives the index of the tapped game. The selected
                            // button gets the accent border and keeps its background, while every
                            // other button gets its open or closed background and no border. Both
                            // mode buttons lose their highlight.
                            game_button.TouchUpInside += (sender, e) => {
                                allView.Hidden = true;
                                singleGameView.Hidden = false;
                                currentSelectedGame = (int)((UIButton)sender).Tag;

                                setScreen($"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/matchup", $"zentetec/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/matchup");
                                zenteTec_button.Layer.BorderColor = UIColor.Clear.CGColor;
                                picks_button.Layer.BorderColor = UIColor.Clear.CGColor;
                                for (int i = 0; i < gameButtonsList.Count; i++) {
                                    if (i == currentSelectedGame) {
                                        gameButtonsList[i].Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
                                    } else {
                                        if (myData.data[i].state.ToLower().Equals("pregame") && !myData.data[i].status.state.ToLower().Equals("postponed")) {
                                            gameButtonsList[i].BackgroundColor = UIColor.White;
                                            gameButtonsList[i].Layer.BorderColor = UIColor.Clear.CGColor;
                                        } else {
                                            gameButtonsList[i].BackgroundColor = Constants.Color.SAOLightGray;
                                            gameButtonsList[i].Layer.BorderColor = UIColor.Clear.CGColor;
                                        }
                                    }
                                }
                                BeginInvokeOnMainThread(() => {
                                    hud = ShowHUD(View, "Please Wait", "Loading");
                                });
                                // getData blocks on a task result, so it is started with Task.Run
                                // rather than on the main thread.
                                Task.Run(() => {
                                    getData(myData.data[currentSelectedGame]);
                                });
                            };
                        }
                        // The content width is the final startPoint, which leaves an 8-point
                        // margin after the last button because startPoint ends 95 past that
                        // button's x while the button is only 87 wide. The width is only set when
                        // there is at least one game.
                        gameScroll.ContentSize = new CGSize(startPoint, gameScroll.Frame.Height);
                    }
                }
            });
        }
        #endregion

        #region -- One Game --
        // **********************************************************************
        // * Set Single Game ****************************************************
        public void getData(SAOGame game) {
            // Filters stay empty unless the current bets exist and belong to this same game. In
            // that case the bets are turned into a conditions string and URL-encoded for the
            // request.
            string filters = "";
            if (PIQManager.Manager.currentBets != null && PIQManager.Manager.currentBets.Count > 0 && DataManager.Manager.checkForSameGame(game, PIQManager.Manager.currentBets)) {
                filters = DataManager.Manager.getConditionsFromList(PIQManager.Manager.currentBets);
                filters = System.Text.Encodings.Web.UrlEncoder.Default.Encode(filters);
            }
            // The key has the form "sao:" plus the lowercased sport hashtag, a slash and the game
            // id. getHash turns it into the ETag sent with the request.
            string theHash = "sao:"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/" + game.id.ToString();
            string piqETag = getHash(theHash);
            // The book name is lowercased for the request. Reading .Result blocks the calling
            // thread until the fetch completes, which is why callers run this method on a
            // background task.
            var getPIQData = DataManager.Manager.getZenteTecForGame(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game.id, book.name.ToLower(), filters, piqETag);
            root = getPIQData.Result;
            // thisGameFirstRoot is only replaced by an unfiltered fetch, so it holds the game's
            // result without bet filters, while root holds the latest, possibly filtered, result.
            if (filters == "") {
                thisGameFirstRoot = getPIQData.Result;
            }

            // Rendering and hiding the HUD happen on the main thread, after root has been
            // assigned.
            BeginInvokeOnMainThread(() => {
                setupSingleGame(game, root);
                setupBetslip(game);
                hud?.Hide(true);
            });
        }
        /// <summary>
        /// Chooses between three texts. With no bets it shows a prompt. With bets from another game
        /// it shows a combined parlay percentage. With bets on this game it shows how many
        /// simulations match.
        /// </summary>
        void setupBetslip(SAOGame game) {
            if (PIQManager.Manager.currentBets.Count > 0) {
                if (!DataManager.Manager.checkForSameGame(game, PIQManager.Manager.currentBets)) {
                    // The percent is a fraction: 0.25 is shown as "25%" after multiplying by 100
                    // and truncating to long. The implied odds are only asked for when it is above
                    // zero; otherwise that text is empty.
                    float intPercent = DataManager.Manager.getPercent(PIQManager.Manager.currentBets);
                    string americanString = "";
                    if (intPercent > 0) {
                        americanString = DataManager.Manager.getImplied(intPercent);
                    }
                    betslip_percent.AttributedText = setDescriptions("Ignoring correlated plays, the selected picks cover ", $"{(long)(intPercent * 100)}%", " of the time.");
                    betslip_implied.AttributedText = setDescriptions("Based on the implied percentage, sportsbooks should offer ", $"{americanString}", " on this parlay.");
                } else {
                    string americanString = "";
                    float subSetPercent = 0;
                    if (root?.meta?.subset != null && root?.meta?.sims != null) {
                        // Both values are cast to float before dividing so the ratio is not
                        // truncated by integer division. For example, subset 150 of 1000 sims
                        // gives 0.15, shown as "15%".
                        float subsetFraction = (float)root.meta.subset / (float)root.meta.sims;
                        subSetPercent = subsetFraction;
                        if (subSetPercent > 0) {
                            americanString = DataManager.Manager.getImplied(subSetPercent);
                        }
                    }
                    // When meta, subset or sims is missing, the counts render as empty text and
                    // the percent stays 0.
                    betslip_percent.AttributedText = setDescriptions("The selected picks and filters match ", $"{root?.meta?.subset.ToString()}", $" of {root?.meta?.sims.ToString()} sims (", $"{(long)(subSetPercent * 100)}%", $")");
                    betslip_implied.AttributedText = setDescriptions("Based on the implied percentage, sportsbooks should offer ", $"{americanString}", " on this parlay.");
                }
            } else {
                // Both labels get plain Text here, replacing any attributed text left from an
                // earlier selection.
                betslip_percent.Text = $"Choose a pick to add selections to your betslip.";
                betslip_implied.Text = "Some bets may not be allowed per sportsbook SGP rules.";
            }
        }
        #endregion
    }
}
