/*
 * Holds the injected HTTP clients, settings store and site and sport lists, derives several sport
 * lists once in the constructor, and fetches the feeds. Every fetch goes through Fetch<T>, which
 * sends a GET on the path the caller builds and turns any failure into null instead of throwing.
 * Most feeds go through SlateClient and the parlay ones through ParlayClient. The saved-games and
 * saved-props requests read myGamesData, which the settings-reading methods fill. The user, book
 * and product fields declared here are also read by the odds and product checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// The apps' data layer: the feeds (each fetched through the client its name points to, on the
    /// path the caller passes), the odds computations, and the user's state kept through the
    /// settings manager.
    /// </summary>
    public abstract partial class DataManager
    {
        /// <summary>
        /// The feeds use lowercase keys, as the apps read them (camel case of the models' names).
        /// </summary>
        protected static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        /// <summary>
        /// Protected and read-only, so derived classes reach them but cannot swap them after
        /// construction.
        /// </summary>
        protected readonly IHttpClient JallaTraApiClient, S3Client, ProjClient, ProjTestClient, CvrClient,
            SlateClient, ClaytonClient, RgClient, ParlayClient;
        protected readonly bool IsEveryBet;

        /// <summary>
        /// Only stores its arguments and derives the sport lists; it sends no request and reads no
        /// setting, so feeds and saved state arrive later through the methods.
        /// </summary>
        protected DataManager(
            IHttpClient jallaTraApiClient,
            IHttpClient s3Client,
            IHttpClient projClient,
            IHttpClient projTestClient,
            IHttpClient cvrClient,
            IHttpClient slateClient,
            IHttpClient claytonClient,
            IHttpClient rgClient,
            IHttpClient parlayClient,
            ISettingsManager settingsManager,
            IList<ISite> sitesList,
            IList<ISport> sportsList,
            bool isEveryBet)
        {
            JallaTraApiClient = jallaTraApiClient;
            S3Client = s3Client;
            ProjClient = projClient;
            ProjTestClient = projTestClient;
            CvrClient = cvrClient;
            SlateClient = slateClient;
            ClaytonClient = claytonClient;
            RgClient = rgClient;
            ParlayClient = parlayClient;
            // The store that the read and write methods for saved games, books, teams and location
            // use, each under its own key constant.
            SettingsManager = settingsManager;
            Sites = sitesList;
            Sports = sportsList;
            IsEveryBet = isEveryBet;

            // Only entries of the concrete Sport type reach the derived lists; other ISport
            // implementations stay in Sports but are left out, and a null sportsList gives empty
            // lists rather than null.
            var sports = sportsList?.OfType<Sport>().ToList() ?? new List<Sport>();
            // SAOHomeSports is this list itself, holding every Sport.
            SAOHomeSports = sports;
            // Each filtered list is its own ToList copy, so changing one leaves the others as they
            // are. Four of them leave out the sport with Id 6.
            SAOPremiumSports = sports.Where(s => s.Id != 6).ToList();
            // Holds only the sports with Id 1, 2, 3 or 4.
            SAOPropSports = sports.Where(s => s.Id == 1 || s.Id == 2 || s.Id == 3 || s.Id == 4).ToList();
            SAOOnboardingSports = sports.Where(s => s.Id != 6).ToList();
            SAODashboardSports = sports.Where(s => s.Id != 6).ToList();
            ZenteTecSports = sports.Where(s => s.Id != 6).ToList();
        }

        public ISettingsManager SettingsManager { get; }
        public IList<ISite> Sites { get; }
        public IList<ISport> Sports { get; }
        protected ISite _PreferredSite;
        protected ISport _PreferredSport;
        /// <summary>
        /// Each derived class implements these and can back them with the two protected fields
        /// above.
        /// </summary>
        public abstract ISite PreferredSite { get; set; }
        public abstract ISport PreferredSport { get; set; }

        public List<Sport> SAOHomeSports { get; }
        public List<Sport> SAOPremiumSports { get; }
        public List<Sport> SAOPropSports { get; }
        public List<Sport> SAOOnboardingSports { get; }
        public List<Sport> SAODashboardSports { get; }
        public List<Sport> ZenteTecSports { get; }
        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it before anything sets it.
        /// </summary>
        public List<SAOPickType> SAOPickTypes { get; set; } = new List<SAOPickType>();

        /// <summary>
        /// The store's product identifiers each app asks StoreKit for.
        /// </summary>
        public string[] SAO_iOS_Products = {
            "com.velridor.core.subscription.duration1month", "com.velridor.core.subscription.duration6months",
            "com.velridor.core.subscription.duration1week", "com.velridor.core.subscription.duration3day",
            "com.velridor.coretrial.subscription.duration1month",
            "com.velridor.core.onboarding.subscription.duration1month",
            "com.velridor.discount.onboarding.subscription.duration1month",
            "com.velridor.limited.onboarding.subscription.duration1month",
            "com.velridor.core.consumable.singlegame", "com.velridor.core.consumable.nflseasonpass",
            "com.velridor.core.consumable.nbaseasonpass" };
        /// <summary>
        /// hasProductWithId joins this array with SAO_iOS_Products, removes duplicates, and reads a
        /// saved expiry for each id containing ".subscription.".
        /// </summary>
        public string[] iOS_Products = {
            "com.zentetec.coresao.subscription.duration1month",
            "com.velridor.core.subscription.duration1month", "com.velridor.core.subscription.duration6months",
            "com.velridor.core.consumable.singlegame", "com.velridor.core.consumable.nflseasonpass",
            "com.velridor.core.consumable.nbaseasonpass" };

        public bool showLimited;

        /// <summary>
        /// hasProductWithId treats a null thisUser as no signed-in user and then checks only saved
        /// store expiries.
        /// </summary>
        public UserObject thisUser;
        /// <summary>
        /// These start non-null; readAllPreferences and readMyGamesData fill or replace them from
        /// the settings store, and the saved-games queries below read myGamesData.
        /// </summary>
        public SAOUserPreferenceObject userPreferenceData = new SAOUserPreferenceObject();
        public SAOMyGamesObject myGamesData = new SAOMyGamesObject();
        public List<SAOBookObject> allBooksList = new List<SAOBookObject>();
        /// <summary>
        /// IsMyBook matches against this list when it is non-empty, and falls back to the primary
        /// book when it is empty.
        /// </summary>
        public List<SAOBookObject> myBooksList = new List<SAOBookObject>();

        /// <summary>
        /// Returns the matching ISport of any type, or null when none matches or Sports is null.
        /// The string overload also gives null when the match is not a Sport.
        /// </summary>
        public ISport GetSport(long id) => Sports?.FirstOrDefault(s => s.Id == id);
        /// <summary>By the feeds' sport key ("nfl"), in any case.</summary>
        public Sport GetSport(string hashtag) => Sports?.FirstOrDefault(
            s => string.Equals(s.Hashtag, hashtag, StringComparison.OrdinalIgnoreCase)) as Sport;
        public ISite GetSite(long id) => Sites?.FirstOrDefault(s => s.Id == id);
        /// <summary>
        /// Searches only SAOPremiumSports, so the sport with Id 6 is never found here.
        /// </summary>
        public Sport GetPremiumSport(long id) => SAOPremiumSports.FirstOrDefault(s => s.Id == id);

        #region Fetches

        /// <summary>
        /// GETs path through the client and reads the JSON body into T; any failure (network,
        /// status, body) gives null.
        /// </summary>
        protected async Task<T> Fetch<T>(IHttpClient client, string path, string etag = null) where T : class
        {
            // The try covers sending, reading and parsing, so a thrown network error or malformed
            // JSON comes back as null, the same as a failed status.
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, path))
                {
                    if (etag != null)
                    {
                        // TryAddWithoutValidation sends the tag exactly as given, quotes included,
                        // without header parsing rejecting it.
                        request.Headers.TryAddWithoutValidation("If-None-Match", etag);
                    }
                    // CancellationToken.None means nothing here cancels the request.
                    // ConfigureAwait(false) keeps the continuations off the caller's context.
                    using (var response = await client.SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                    {
                        // IsSuccessStatusCode is false for a 304 Not Modified answer to
                        // If-None-Match, so an unchanged copy also gives null, with no body read.
                        if (!response.IsSuccessStatusCode)
                        {
                            return null;
                        }
                        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // Extra JSON keys are skipped because of MissingMemberHandling.Ignore. An
                        // empty or literal null body deserializes to null.
                        return JsonConvert.DeserializeObject<T>(body, DefaultSerializerSettings);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// premium asks for the experts' paid picks only; all asks for every pick of the sport,
        /// settled ones too.
        /// </summary>
        public Task<SAOEventPicksRootObject> getSAOPicks(string path, bool premium = false, bool all = false)
        {
            // Flags are collected first so the path gets a single "?" and "&" between flags.
            // Premium with all gives path?premium=true&all=true; with neither flag the path is
            // sent bare.
            var query = new List<string>();
            if (premium)
            {
                query.Add("premium=true");
            }
            if (all)
            {
                query.Add("all=true");
            }
            return Fetch<SAOEventPicksRootObject>(SlateClient,
                path + (query.Count > 0 ? "?" + string.Join("&", query) : ""));
        }

        /// <summary>
        /// Only the date goes into the query; sportId is not part of the request.
        /// </summary>
        public Task<SAOScoresData> getSAOScores(string path, string date, long sportId)
        {
            return Fetch<SAOScoresData>(SlateClient, path + "?date=" + date);
        }

        /// <summary>
        /// With myGames the request names the user's saved games (of the sport, or of every sport)
        /// instead of a date's slate.
        /// </summary>
        public Task<SAOScoresData> getSAOExtendedScores(
            string path, string date, long sportId, bool odds, bool myGames, bool allSports)
        {
            // A date d with odds gives ?date=d&odds=true, and the ids parameter, when present,
            // follows it.
            var query = "?date=" + date + (odds ? "&odds=true" : "");
            if (myGames)
            {
                // The ids are joined with commas and the whole string escaped, so the commas are
                // sent as %2C. With no saved games the query still carries an empty ids=.
                query += "&ids=" + Uri.EscapeDataString(string.Join(",",
                    SavedOfSport(myGamesData?.games, sportId, allSports).Select(g => g.gameid)));
            }
            return Fetch<SAOScoresData>(SlateClient, path + query);
        }

        public Task<SAOPropsFavRootObject> getSAOPropsFavorites(string path, long sportId, bool allSports)
        {
            // Chooses the sport the same way as getSAOExtendedScores, but sends prop ids with no
            // date.
            var ids = SavedOfSport(myGamesData?.props, sportId, allSports).Select(p => p.propid);
            return Fetch<SAOPropsFavRootObject>(SlateClient,
                path + "?ids=" + Uri.EscapeDataString(string.Join(",", ids)));
        }

        /// <summary>The saved games or props (kept per sport key) of the sport, or of every sport.</summary>
        private IEnumerable<T> SavedOfSport<T>(Dictionary<string, List<T>> saved, long sportId, bool allSports)
        {
            // Saved lists are keyed by lowercase hashtag. With allSports, or a sportId not found
            // in Sports, this is null, and the filter then lets every key through.
            var sport = allSports ? null : GetSport(sportId)?.Hashtag?.ToLower();
            // A null dictionary or a null list becomes empty, so the result is never null.
            return (saved ?? new Dictionary<string, List<T>>())
                .Where(kv => sport == null || kv.Key == sport).SelectMany(kv => kv.Value ?? new List<T>());
        }

        /// <summary>
        /// The books and sports lists use fixed paths; the other fetches take the caller's path.
        /// </summary>
        public Task<SAOBooksData> getSAOBooks() => Fetch<SAOBooksData>(SlateClient, "books");
        public Task<EBSportDataObject> getSportsList() => Fetch<EBSportDataObject>(SlateClient, "sports");
        public Task<SAOPropsRootObject> getSAOProps(string path) => Fetch<SAOPropsRootObject>(SlateClient, path);
        public Task<SAOFuturesRootObject> getSAOFuturesOdds(string path) =>
            Fetch<SAOFuturesRootObject>(SlateClient, path);
        public Task<SAOGolfRootObject> getSAOGolfOdds(string path) => Fetch<SAOGolfRootObject>(SlateClient, path);
        public Task<SAOBracketRootObject> getSAOBracket(string path, string season) =>
            Fetch<SAOBracketRootObject>(SlateClient, path + "?season=" + season);
        public Task<SAOMatchupsRootObject> getSAOMatchup(string path) =>
            Fetch<SAOMatchupsRootObject>(SlateClient, path);
        public Task<SAOEventRootObject> getSAOEvent(string path, bool extended = false) =>
            Fetch<SAOEventRootObject>(SlateClient, path + (extended ? "?extended=true" : ""));
        /// <summary>
        /// An event's parts are separate sub-paths of the same event path (/odds, /possessions,
        /// /props and /movements). Odds and props both read into SAOAllOdds.
        /// </summary>
        public Task<SAORootObject<SAOAllOdds>> getSAOEventOddsOnly(string path) =>
            Fetch<SAORootObject<SAOAllOdds>>(SlateClient, path + "/odds");
        public Task<SAORootObject<List<SAOPossession>>> getSAOEventPossessionsOnly(string path) =>
            Fetch<SAORootObject<List<SAOPossession>>>(SlateClient, path + "/possessions");
        public Task<SAORootObject<SAOAllOdds>> getSAOEventPropsOnly(string path) =>
            Fetch<SAORootObject<SAOAllOdds>>(SlateClient, path + "/props");
        public Task<SAORootObject<List<SAOSet>>> getSAOEventMovementsOnly(string path) =>
            Fetch<SAORootObject<List<SAOSet>>>(SlateClient, path + "/movements");
        public Task<SAOTeamRecordsRootObject> GetTeamsBySport(string sport) =>
            Fetch<SAOTeamRecordsRootObject>(SlateClient, "sports/" + sport + "/teams");

        /// <summary>
        /// A null book is sent as an empty book= rather than left out.
        /// </summary>
        public Task<SAOScoresData> getAllZenteTec(string path, string book) =>
            Fetch<SAOScoresData>(ParlayClient, path + "?book=" + Uri.EscapeDataString(book ?? ""));
        public Task<ParlayResponse> getSAOParlays(string sport, string book) =>
            Fetch<ParlayResponse>(ParlayClient,
                "sports/" + sport + "/parlays?book=" + Uri.EscapeDataString(book ?? ""));

        /// <summary>
        /// One game's markets for a book, narrowed by the url-encoded filters; the ETag names the
        /// game's data so an unchanged copy can be answered without a body.
        /// </summary>
        public Task<SAOZenteTecRoot> getZenteTecForGame(
            string sport, long gameId, string book, string filters, string etag)
        {
            // Only the book is escaped here. Filters are appended as given because the caller
            // passes them already url-encoded, so encoding them again would double the escapes.
            var path = "sports/" + sport + "/events/" + gameId + "/parlay?book=" + Uri.EscapeDataString(book ?? "");
            if (!string.IsNullOrEmpty(filters))
            {
                path += "&filters=" + filters;
            }
            // The tag is wrapped in double quotes, the form HTTP entity tags take, so a stored tag
            // abc goes out as "abc" and can match what the server sent.
            return Fetch<SAOZenteTecRoot>(ParlayClient, path, etag == null ? null : "\"" + etag + "\"");
        }

        public IEnumerable<SAOLocation> GetUsStates()
        {
            // Each enumeration builds new SAOLocation objects, so callers never share instances
            // through UsStates. The key fills Abbreviations and the full name fills Name.
            return UsStates.Select(s => new SAOLocation { Name = s.Value, Abbreviations = s.Key });
        }

        /// <summary>
        /// Keyed by two-letter abbreviation; with DC included there are 51 entries.
        /// </summary>
        private static readonly Dictionary<string, string> UsStates = new Dictionary<string, string>
        {
            { "AL", "Alabama" }, { "AK", "Alaska" }, { "AZ", "Arizona" }, { "AR", "Arkansas" },
            { "CA", "California" }, { "CO", "Colorado" }, { "CT", "Connecticut" }, { "DE", "Delaware" },
            { "DC", "District of Columbia" }, { "FL", "Florida" }, { "GA", "Georgia" }, { "HI", "Hawaii" },
            { "ID", "Idaho" }, { "IL", "Illinois" }, { "IN", "Indiana" }, { "IA", "Iowa" }, { "KS", "Kansas" },
            { "KY", "Kentucky" }, { "LA", "Louisiana" }, { "ME", "Maine" }, { "MD", "Maryland" },
            { "MA", "Massachusetts" }, { "MI", "Michigan" }, { "MN", "Minnesota" }, { "MS", "Mississippi" },
            { "MO", "Missouri" }, { "MT", "Montana" }, { "NE", "Nebraska" }, { "NV", "Nevada" },
            { "NH", "New Hampshire" }, { "NJ", "New Jersey" }, { "NM", "New Mexico" }, { "NY", "New York" },
            { "NC", "North Carolina" }, { "ND", "North Dakota" }, { "OH", "Ohio" }, { "OK", "Oklahoma" },
            { "OR", "Oregon" }, { "PA", "Pennsylvania" }, { "RI", "Rhode Island" }, { "SC", "South Carolina" },
            { "SD", "South Dakota" }, { "TN", "Tennessee" }, { "TX", "Texas" }, { "UT", "Utah" },
            { "VT", "Vermont" }, { "VA", "Virginia" }, { "WA", "Washington" }, { "WV", "West Virginia" },
            { "WI", "Wisconsin" }, { "WY", "Wyoming" }
        };

        #endregion
    }
}
