using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager
    {
        #region Games and plays

        /// <summary>
        /// The game a home page features: the first one not yet final that has current odds, else
        /// the first game; null without games.
        /// </summary>
        public SAOGame getFeaturedGame(List<SAOGame> games)
        {
            if (games == null || games.Count == 0)
            {
                return null;
            }
            return games.FirstOrDefault(g => g != null && g.odds?.current != null && !IsFinal(g.status))
                ?? games.FirstOrDefault(g => g != null);
        }

        private static bool IsFinal(SAOStatus status)
        {
            var state = status?.state?.ToLower();
            return state == "final" || state == "complete" || state == "closed";
        }

        /// <summary>
        /// The two team names in alphabetical order, lowercase with hyphens, joined by "-vs-".
        /// </summary>
        public string getAlphabeticalTeams(string team1, string team2)
        {
            var names = new[] { team1 ?? "", team2 ?? "" }
                .Select(t => Regex.Replace(t.Trim().ToLower(), @"\s+", "-"))
                .OrderBy(t => t, StringComparer.Ordinal);
            return string.Join("-vs-", names);
        }

        /// <summary>
        /// The game's plays, one list a period up to the last period with plays: list i holds the
        /// plays of period i + 1 (the screens name it by getPeriodString(i)), empty for a period
        /// without plays.
        /// </summary>
        public List<List<SAOPlay>> getNBAPlays(SAOGame game)
        {
            var periods = new List<List<SAOPlay>>();
            var plays = (game?.possessions ?? new List<SAOPossession>())
                .Where(p => p?.plays != null)
                .SelectMany(p => p.plays);
            foreach (var play in plays)
            {
                int.TryParse(play?.status?.period, out var period);
                var i = Math.Max(period, 1) - 1;
                while (periods.Count <= i)
                {
                    periods.Add(new List<SAOPlay>());
                }
                periods[i].Add(play);
            }
            return periods;
        }

        /// <summary>
        /// The possessions that scored, each with only its scoring plays.
        /// </summary>
        public List<SAOPossession> getScoringPlays(List<SAOPossession> possessions)
        {
            var scoring = new List<SAOPossession>();
            foreach (var possession in possessions ?? new List<SAOPossession>())
            {
                var plays = possession?.plays?.Where(IsScoring).ToList() ?? new List<SAOPlay>();
                if (plays.Count > 0 || (possession?.points ?? 0) > 0)
                {
                    if (plays.Count > 0)
                    {
                        possession.plays = plays;
                    }
                    scoring.Add(possession);
                }
            }
            return scoring;
        }

        private static bool IsScoring(SAOPlay play) =>
            play != null && ((play.points ?? 0) > 0 || (play.runs ?? 0) > 0 || (play.goals ?? 0) > 0);

        public List<SAOPlay> getNHLScoringPlays(List<SAOPossession> possessions)
        {
            return (possessions ?? new List<SAOPossession>()).Where(p => p?.plays != null).SelectMany(p => p.plays)
                .Where(p => p != null
                    && ((p.goals ?? 0) > 0 || string.Equals(p.type, "goal", StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        /// <summary>
        /// Period index 0 is "1st"; after the fourth come "OT", "2OT", ...
        /// </summary>
        public string getPeriodString(int index)
        {
            if (index < 4)
            {
                return getRankEnding(index + 1);
            }
            return index == 4 ? "OT" : (index - 3) + "OT";
        }

        /// <summary>
        /// "Top 3rd" or "Bot 3rd" for the half-inning a possession is in.
        /// </summary>
        public string getInningString(SAOPossession possession)
        {
            var status = possession?.plays?.FirstOrDefault(p => p?.status?.inning != null)?.status;
            return status == null ? "" : InningText(status);
        }

        private string InningText(SAOStatus status) =>
            (string.Equals(status.half, "bottom", StringComparison.OrdinalIgnoreCase) ? "Bot " : "Top ")
                + getRankEnding(status.inning.Value);

        #endregion

        #region Picks

        /// <summary>
        /// The experts' picks newest first; none for a missing answer.
        /// </summary>
        public List<SAOPremiumPick> getPremiumPicksList(SAOEventPicksRootObject root)
        {
            return root?.data?.Where(p => p != null).OrderByDescending(p => p.published).ToList()
                ?? new List<SAOPremiumPick>();
        }

        /// <summary>
        /// What the market comparison needs to find a pick's market: sport, event, market and,
        /// for a prop, its player or team.
        /// </summary>
        public SAOOddsCompareExpertPick getOddsCompareData(SAOPremiumPick pick)
        {
            var market = pick?.market;
            if (market == null || market.sport == null || market.event_id == 0)
            {
                return null;
            }
            return new SAOOddsCompareExpertPick
            {
                sport = market.sport.ToLower(),
                game_id = market.event_id.ToString(),
                type = market.stat ?? pick.type,
                player = market.player_id,
                player_prop = !string.IsNullOrEmpty(market.player_id),
                team_prop = string.IsNullOrEmpty(market.player_id) && market.team_id != null,
                period = market.period?.ToString(),
            };
        }

        /// <summary>
        /// The first link in a pick's analysis HTML; null when it has none.
        /// </summary>
        public string getPickData(string analysis)
        {
            if (string.IsNullOrEmpty(analysis))
            {
                return null;
            }
            var match = Regex.Match(analysis, "href\\s*=\\s*[\"'](https?://[^\"']+)[\"']", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// The American price whose implied chance is the given fraction: 0.25 is "+300", 0.75
        /// is "-300".
        /// </summary>
        public string getImplied(float fraction)
        {
            if (fraction <= 0 || fraction >= 1)
            {
                return "";
            }
            var odds = fraction >= 0.5f ? -(fraction / (1 - fraction)) * 100 : (1 - fraction) / fraction * 100;
            var rounded = (long)Math.Round(odds);
            return rounded > 0 ? "+" + rounded : rounded.ToString();
        }

        /// <summary>
        /// The sport hashtag a prop id begins with ("nfl.123.pass_yds" is "nfl").
        /// </summary>
        public string getSportFromPropId(string propId)
        {
            if (string.IsNullOrEmpty(propId))
            {
                return null;
            }
            return propId.Split('.', '/', '_')[0].ToLower();
        }

        #endregion

        #region Promotions and links

        /// <summary>
        /// The value of the token that starts with key ("data-header=\"Text\"" gives Text).
        /// </summary>
        public string getSAOdata(List<string> data, string key)
        {
            var token = data?.FirstOrDefault(t => t != null && t.StartsWith(key, StringComparison.Ordinal));
            return token?.Substring(key.Length).Trim().Trim('"');
        }

        /// <summary>
        /// A creative that names a data path is a JSON banner to fetch; otherwise it is HTML.
        /// </summary>
        public SAOAuthCreative getSAOAuthCreative(List<string> data)
        {
            if (data == null)
            {
                return null;
            }
            var path = getSAOdata(data, "data-path=");
            return new SAOAuthCreative { hasPath = !string.IsNullOrEmpty(path), path = path };
        }

        /// <summary>
        /// The book's link from the books list, or "".
        /// </summary>
        public string getAffiliateLink(string bookname)
        {
            var book = allBooksList?.FirstOrDefault(b => b != null
                && (string.Equals(b.name, bookname, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(b.slug, bookname, StringComparison.OrdinalIgnoreCase)));
            return book?.link ?? "";
        }

        /// <summary>
        /// The odds' own link for the user's state ({state} in the link); "" without one.
        /// </summary>
        public string getSwitchboardLink(SAOOdds odds, string side, string state)
        {
            if (string.IsNullOrEmpty(odds?.link))
            {
                return "";
            }
            return odds.link.Replace("{state}", (state ?? "").ToLower()).Replace("{side}", side ?? "");
        }

        /// <summary>
        /// A single-bet link needs the selection id of the side (from the odds' meta); null
        /// without it or without a link.
        /// </summary>
        public string getFanduelUrlForSingleBet(SAOOdds odds, string side, string parameters)
        {
            var meta = odds?.meta;
            string selection = null;
            switch (side?.ToLower())
            {
                case "away": selection = meta?.away; break;
                case "home": selection = meta?.home; break;
                case "over": selection = meta?.over; break;
                case "under": selection = meta?.under; break;
            }
            if (string.IsNullOrEmpty(selection) || string.IsNullOrEmpty(odds.link))
            {
                return null;
            }
            return odds.link + (odds.link.Contains("?") ? "&" : "?") + "selectionId=" + Uri.EscapeDataString(selection)
                + (string.IsNullOrEmpty(parameters) ? "" : "&" + parameters);
        }

        #endregion
    }
}
