/*
 * Plain data classes that JSON serializers fill from, and write to, the services' JSON; none holds
 * logic, and the JsonProperty attributes are Newtonsoft.Json's. Each property name is its JSON
 * key, so renaming one changes what is read and written, while the key "event", a C# keyword, is
 * bound through JsonProperty. Most feed answers are a root class whose data member holds the
 * payload, reached as, for example, SAOEventRootObject.data.@event. Collections that start as
 * empty instances stay empty rather than null when the JSON lacks their key; the others read as
 * null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    #region User

    /// <summary>
    /// The accounts service's answer: data.results is the user. Read with System.Text.Json too, so
    /// the names are the JSON keys.
    /// </summary>
    public class UserObject
    {
        /// <summary>
        /// Null when the answer lacks a data key, so check it before reading data.results.
        /// </summary>
        public UserData data { get; set; }
    }

    public class UserData
    {
        public UserResults results { get; set; }
    }

    public class UserResults
    {
        public long id { get; set; }
        public string name { get; set; }
        public string username { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Kept as the string the service sends; expires_at below is likewise not parsed.
        /// </summary>
        public string created_at { get; set; }
        /// <summary>
        /// The user's settings as a JSON string (UserMetaData).
        /// </summary>
        public string metadata { get; set; }
        /// <summary>
        /// No initial list, so a user without a products key reads as null, not empty.
        /// </summary>
        public List<UserProduct> products { get; set; }
    }

    public class UserProduct
    {
        public long product_id { get; set; }
        public string expires_at { get; set; }
        public string access_id { get; set; }
    }

    public class UserMetaData
    {
        /// <summary>
        /// Capitalised, unlike the other keys here, so the metadata JSON carries it as User; a
        /// case-sensitive reader would not fill it from user.
        /// </summary>
        public UserMetaDataUser User { get; set; }
    }

    public class UserMetaDataUser
    {
        public List<string> email_subs { get; set; }
        public List<string> sports { get; set; }
    }

    /// <summary>
    /// A sign-up or sign-in request (payload) with the service key (BigPayload).
    /// </summary>
    public class Payload
    {
        public string username { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Sent as its own field; nothing in this class compares it with password.
        /// </summary>
        public string password_repeat { get; set; }
        /// <summary>
        /// A plain long, so an unset source_id is sent as 0 rather than left out.
        /// </summary>
        public long source_id { get; set; }
        /// <summary>
        /// Starts as an instance so groups.add can be set directly; left unset, add is null inside
        /// it.
        /// </summary>
        public PayloadGroups groups { get; set; } = new PayloadGroups();
    }

    /// <summary>
    /// The group a new user is added to.
    /// </summary>
    public class PayloadGroups
    {
        public string add { get; set; }
    }

    /// <summary>
    /// Serialized as {"payload":{...},"key":"..."}, the request fields nested one level below the
    /// key.
    /// </summary>
    public class BigPayload
    {
        public Payload payload { get; set; }
        public string key { get; set; }
    }

    #endregion

    #region Saved state

    public class SAOSavedGame
    {
        public long gameid { get; set; }
        public long date { get; set; }
    }

    public class SAOSavedProp
    {
        public string propid { get; set; }
        public long date { get; set; }
    }

    /// <summary>
    /// The user's saved games and props, per sport hashtag (lowercase).
    /// </summary>
    public class SAOMyGamesObject
    {
        /// <summary>
        /// Both dictionaries start empty; a sport's first entry needs its list created under that
        /// key before adding.
        /// </summary>
        public Dictionary<string, List<SAOSavedGame>> games { get; set; } = new Dictionary<string, List<SAOSavedGame>>();
        public Dictionary<string, List<SAOSavedProp>> props { get; set; } = new Dictionary<string, List<SAOSavedProp>>();
    }

    public class SAOUserPreferenceObject
    {
        /// <summary>
        /// Null until a book is chosen, while secondaryBooks starts as an empty list.
        /// </summary>
        public SAOBookObject primaryBook { get; set; }
        public List<SAOBookObject> secondaryBooks { get; set; } = new List<SAOBookObject>();
        /// <summary>
        /// Favourite teams per sport key (e.g. "nfl").
        /// </summary>
        public Dictionary<string, List<SAOTeam>> teams { get; set; } = new Dictionary<string, List<SAOTeam>>();
        public SAOLocation Location { get; set; }
    }

    public class SAOLocation
    {
        public string Name { get; set; }
        public string Abbreviations { get; set; }
    }

    #endregion

    #region Feeds

    public class EBSportDataObject
    {
        public List<EBSportData> data { get; set; }
    }

    /// <summary>
    /// A sport's current schedule date.
    /// </summary>
    public class EBSportData
    {
        public long id { get; set; }
        /// <summary>
        /// Kept as the string the feed sends, not as a DateTime.
        /// </summary>
        public string date { get; set; }
    }

    /// <summary>
    /// A feed answer whose data is one part of an event (its odds, possessions, props or
    /// movements).
    /// </summary>
    public class SAORootObject<T>
    {
        /// <summary>
        /// T is the payload class, so one wrapper serves every answer shaped {"data": ...}; with T
        /// = SAOMarketOddsData, data.markets is the market list.
        /// </summary>
        public T data { get; set; }
    }

    public class SAOAuthCreative
    {
        public bool hasPath { get; set; }
        public string path { get; set; }
    }

    public class SAOEventRootObject
    {
        public SAOEventData data { get; set; }
    }

    public class SAOEventData
    {
        [JsonProperty(PropertyName = "event")]
        public SAOGame @event { get; set; }
        public Dictionary<string, SAOBookObject> books { get; set; }
    }

    public class SAOMarketOddsData
    {
        public Dictionary<string, SAOBookObject> books { get; set; }
        /// <summary>
        /// The same "event" key as in SAOEventData, bound here to a property of another name.
        /// </summary>
        [JsonProperty(PropertyName = "event")]
        public SAOGame this_event { get; set; }
        public List<SAOOdds> markets { get; set; }
    }

    public class SAOPropsRootObject
    {
        public SAOPropsData data { get; set; }
    }

    public class SAOPropsData
    {
        public Dictionary<string, SAOBookObject> books { get; set; }
        public List<SAOGame> events { get; set; }
        /// <summary>
        /// Lists of SAOOdds under string keys; indexing a key the answer lacks throws
        /// KeyNotFoundException, so TryGetValue is the way to probe it.
        /// </summary>
        public Dictionary<string, List<SAOOdds>> props { get; set; }
    }

    public class SAOPropsFavRootObject
    {
        /// <summary>
        /// Here data is a bare JSON array, not an object as in SAOPropsRootObject.
        /// </summary>
        public List<SAOOdds> data { get; set; }
    }

    public class SAOFuturesRootObject
    {
        public SAOFuturesData data { get; set; }
    }

    /// <summary>
    /// Futures markets by bet type, priced by the books.
    /// </summary>
    public class SAOFuturesData
    {
        public Dictionary<string, SAOBookObject> books { get; set; }
        public Dictionary<string, List<SAOOdds>> futures { get; set; }
    }

    public class SAOGolfRootObject
    {
        public SAOGolfData data { get; set; }
    }

    public class SAOGolfData
    {
        public Dictionary<string, SAOBookObject> books { get; set; }
        [JsonProperty(PropertyName = "event")]
        public SAOGame this_event { get; set; }
        public Dictionary<string, List<SAOGolfOddsObject>> props { get; set; }
    }

    public class SAOMatchupsRootObject
    {
        public List<SAOGame> data { get; set; }
    }

    public class SAOTeamRecordsRootObject
    {
        public List<SAOTeam> data { get; set; }
    }

    public class SAOPrivacyRoot
    {
        public SAOPrivacyData data { get; set; }
    }

    public class SAOPrivacyData
    {
        public string content { get; set; }
    }

    public class iTunesObject
    {
        public List<iTunesResult> results { get; set; }
    }

    public class iTunesResult
    {
        public string version { get; set; }
        /// <summary>
        /// Read as a DateTime by the serializer, unlike the string dates elsewhere in this file; a
        /// value that is not a valid date makes deserialization throw.
        /// </summary>
        public DateTime currentVersionReleaseDate { get; set; }
    }

    /// <summary>
    /// The parlay service's markets for one game (current, by type) and the simulation's meta.
    /// </summary>
    public class SAOZenteTecRoot
    {
        public SAOZenteTecMarkets markets { get; set; }
        public SAOZenteTecMeta meta { get; set; }
    }

    public class SAOZenteTecMarkets
    {
        /// <summary>
        /// Three separate lists for one game; any of them is null when its key is missing.
        /// </summary>
        public List<SAOOdds> current { get; set; }
        public List<SAOOdds> teamProps { get; set; }
        public List<SAOOdds> playerProps { get; set; }
    }

    public class SAOZenteTecMeta
    {
        /// <summary>
        /// Nullable, so a meta without subset or sims reads as null rather than 0.
        /// </summary>
        public long? subset { get; set; }
        public long? sims { get; set; }
    }

    public class FreePremiumRootObject
    {
        /// <summary>
        /// Offers are grouped by state, and each offer lists its sites.
        /// </summary>
        public List<FreePremiumState> stateOffers { get; set; }
    }

    public class FreePremiumState
    {
        public string state { get; set; }
        public List<FreePremiumOffer> offers { get; set; }
    }

    public class FreePremiumOffer
    {
        public string offerTitle { get; set; }
        public string offerDescription { get; set; }
        public List<FreePremiumSite> sites { get; set; }
    }

    public class FreePremiumSite
    {
        public string bgGradient { get; set; }
        public string imageLink { get; set; }
        public string offerLink { get; set; }
    }

    /// <summary>
    /// A book's entry in the books service.
    /// </summary>
    public class SAOBookLink
    {
        public long? book_id { get; set; }
    }

    #endregion

    #region Ads

    public class AdRoot
    {
        public List<AdBanner> ads { get; set; }
    }

    public class AdBanner
    {
        public long id { get; set; }
        public bool is_interstitial { get; set; }
        /// <summary>
        /// Non-nullable, so a missing interstitial_id reads as 0.
        /// </summary>
        public long interstitial_id { get; set; }
        public string ad_image_url { get; set; }
        public string url { get; set; }
        public string destination { get; set; }
        /// <summary>
        /// Start, end and the account-creation bounds are strings; nothing here parses or compares
        /// them.
        /// </summary>
        public string start_date { get; set; }
        public string end_date { get; set; }
        /// <summary>
        /// Two independent flags, both false when absent; nothing in this class keeps them
        /// opposite.
        /// </summary>
        public bool has_premium { get; set; }
        public bool does_not_have_premium { get; set; }
        public bool account_creation { get; set; }
        public string account_creation_start { get; set; }
        public string account_creation_end { get; set; }
        public bool is_geo_targeted { get; set; }
        public List<string> geo_states { get; set; }
    }

    /// <summary>
    /// An in-feed promotion ("gib"): active, and its content (HTML, or data-* attributes).
    /// </summary>
    public class SAOGibObject
    {
        public bool active { get; set; }
        /// <summary>
        /// A plain string; whether it holds HTML or data-* attributes is not marked by any field
        /// here.
        /// </summary>
        public string content { get; set; }
    }

    /// <summary>
    /// A JSON banner: colours (hex), texts with their colours, logo and links.
    /// </summary>
    public class SAOBannerObject
    {
        public string bkgcolor { get; set; }
        public string cntbkgcolor { get; set; }
        public string btncolor { get; set; }
        public string btntext { get; set; }
        public string btntextval { get; set; }
        public string lgtext { get; set; }
        public string lgtextval { get; set; }
        public string smtext { get; set; }
        public string smtextval { get; set; }
        public string logo { get; set; }
        public Dictionary<string, string> urls { get; set; }
    }

    #endregion
}
