using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager
    {
        private const string __MyGamesKey = "DataManager.MyGames";
        private const string __PrimaryBookKey = "DataManager.PrimaryBook";
        private const string __SecondaryBooksKey = "DataManager.SecondaryBooks";
        private const string __MyBooksKey = "DataManager.MyBooks";
        private const string __TeamsKey = "DataManager.Teams";
        private const string __LocationKey = "DataManager.Location";

        #region Saved state

        public Task readMyGamesData() => Task.Run(() =>
        {
            myGamesData = SettingsManager.Read<SAOMyGamesObject>(__MyGamesKey) ?? new SAOMyGamesObject();
            myGamesData.games = myGamesData.games ?? new Dictionary<string, List<SAOSavedGame>>();
            myGamesData.props = myGamesData.props ?? new Dictionary<string, List<SAOSavedProp>>();
        });

        public Task<bool> writeMyGamesData() => Task.Run(() => SettingsManager.Write(__MyGamesKey, myGamesData));

        public Task readMyBooksData() => Task.Run(() =>
        {
            myBooksList = SettingsManager.Read<List<SAOBookObject>>(__MyBooksKey) ?? new List<SAOBookObject>();
            // ZenteTec on its own reads only its books, and then uses the saved primary book.
            userPreferenceData.primaryBook = SettingsManager.Read<SAOBookObject>(__PrimaryBookKey)
                ?? userPreferenceData.primaryBook;
        });

        public Task<bool> writeMyBooksData() => Task.Run(() => SettingsManager.Write(__MyBooksKey, myBooksList));

        /// <summary>
        /// Reads every saved preference: the other books, the favourite teams, the location, the
        /// saved games, and (through readMyBooksData) the books list and the primary book.
        /// </summary>
        public Task readAllPreferences() => Task.Run(async () =>
        {
            var prefs = userPreferenceData ?? new SAOUserPreferenceObject();
            prefs.secondaryBooks = SettingsManager.Read<List<SAOBookObject>>(__SecondaryBooksKey)
                ?? prefs.secondaryBooks
                ?? new List<SAOBookObject>();
            prefs.teams = SettingsManager.Read<Dictionary<string, List<SAOTeam>>>(__TeamsKey)
                ?? prefs.teams
                ?? new Dictionary<string, List<SAOTeam>>();
            prefs.Location = SettingsManager.Read<SAOLocation>(__LocationKey) ?? prefs.Location;
            userPreferenceData = prefs;
            await readMyGamesData();
            await readMyBooksData();
        });

        public Task<bool> writeMyPrimaryBookData() =>
            Task.Run(() => SettingsManager.Write(__PrimaryBookKey, userPreferenceData?.primaryBook));
        public Task<bool> writeMySecondaryBooksData() =>
            Task.Run(() => SettingsManager.Write(__SecondaryBooksKey, userPreferenceData?.secondaryBooks));
        public Task<bool> writeMyTeamsData() =>
            Task.Run(() => SettingsManager.Write(__TeamsKey, userPreferenceData?.teams));
        public Task<bool> writeMyLocationData() =>
            Task.Run(() => SettingsManager.Write(__LocationKey, userPreferenceData?.Location));

        /// <summary>
        /// The number of saved games and props across all sports.
        /// </summary>
        public int getNumFavorites()
        {
            var games = myGamesData?.games?.Values.Sum(l => l?.Count ?? 0) ?? 0;
            var props = myGamesData?.props?.Values.Sum(l => l?.Count ?? 0) ?? 0;
            return games + props;
        }

        /// <summary>
        /// Each app saves the next games of the user's teams (its override); the base keeps the
        /// lists in place.
        /// </summary>
        public virtual void AutoFavorite()
        {
            myGamesData = myGamesData ?? new SAOMyGamesObject();
        }

        public virtual void deleteTags(List<SAOSavedGame> removeList, string sport)
        {
        }

        #endregion

        #region Products

        /// <summary>
        /// True only while the product is held: by the signed-in user (a product of that id whose
        /// expiry is still ahead, held for everything or, when access is given, for that access
        /// such as one game "nfl/123"), or, without a user, by a purchase verified on this device whose saved expiry is
        /// still ahead. Anything else, unknown or unreadable, is false.
        /// </summary>
        public bool hasProductWithId(int id, string access = null)
        {
            var now = DateTime.UtcNow;
            var products = thisUser?.data?.results?.products;
            if (products != null)
            {
                if (products.Any(p => p != null && p.product_id == id && IsAhead(p.expires_at, now)
                    && (string.IsNullOrEmpty(p.access_id)
                        || (access != null && string.Equals(p.access_id, access, StringComparison.OrdinalIgnoreCase)))))
                {
                    return true;
                }
            }
            if (thisUser == null && SettingsManager.Read<bool>("ANONYMOUS"))
            {
                // A verified anonymous subscription is saved under its store product id with its
                // expiry; the single-game and season passes need a user to know what they cover.
                var storeIds = iOS_Products.Concat(SAO_iOS_Products).Distinct()
                    .Where(s => s.Contains(".subscription."));
                return id == PremiumProductId && storeIds.Any(s => IsAhead(SettingsManager.Read<string>(s), now));
            }
            return false;
        }

        private const int PremiumProductId = 1000;

        private static bool IsAhead(string expiry, DateTime now)
        {
            if (string.IsNullOrEmpty(expiry))
            {
                return false;
            }
            if (long.TryParse(expiry, out var seconds))
            {
                return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime > now;
            }
            return DateTime.TryParse(expiry, CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date)
                && date > now;
        }

        /// <summary>
        /// The premium product counts as the main incentive; any product the user holds counts for
        /// the other.
        /// </summary>
        public bool hasMainIncentives() => hasProductWithId(PremiumProductId);

        public bool hasAnyIncentives()
        {
            if (hasMainIncentives())
            {
                return true;
            }
            var products = thisUser?.data?.results?.products;
            return products != null && products.Any(p => p != null && hasProductWithId((int)p.product_id, p.access_id));
        }

        #endregion
    }
}
