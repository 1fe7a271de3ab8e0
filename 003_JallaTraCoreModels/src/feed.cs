/*
 * Holds the object graph that Newtonsoft.Json fills from sports data responses. Root wrappers such
 * as SAOOddsRootObject, SAOBracketRootObject, SAOScoresData and SAOGolfMarketOddsData carry lists
 * of SAOGame, which branch into teams, live status, odds sets, box scores, possessions and picks.
 * SAOOdds is the hub for prices and nests further SAOOdds through its comparison dictionary.
 * JsonProperty attributes bind JSON keys that are not legal C# names, and MetadataConverter lets a
 * metadata key arrive either as an object or as an array. SAOBookObject is the only type that
 * overrides equality, by name and id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    #region SAO New Schema

    /// <summary>
    /// Only a two-argument constructor is declared, so C# callers must pass both values; the
    /// setters stay public for later changes.
    /// </summary>
    public class SAOPickType
    {
        public string icon { get; set; }
        public string name { get; set; }

        public SAOPickType(string myicon, string myname)
        {
            icon = myicon;
            name = myname;
        }
    }

    /// <summary>
    /// Data is PascalCase, but Newtonsoft matches property names case-insensitively by default, so
    /// a lowercase data key still fills it; it wraps the same list type as SAOEventPicksRootObject.
    /// </summary>
    public class ParlayResponse
    {
        public List<SAOPremiumPick> Data { get; set; }
    }

    public class SAOEventPicksRootObject
    {
        public List<SAOPremiumPick> data { get; set; }
    }

    /// <summary>
    /// value, odds, weight and rating are strings, so they keep the text exactly as sent and need
    /// parsing before any arithmetic; published is a non-nullable long, so a missing key leaves 0.
    /// </summary>
    public class SAOPremiumPick
    {
        public long id { get; set; }
        public VIUser user { get; set; }
        public VIMarket market { get; set; }
        public string sportsbook { get; set; }
        public string side { get; set; }
        public string value { get; set; }
        public string odds { get; set; }
        public string weight { get; set; }
        public string rating { get; set; }
        public string title { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword serve as a property name; the property is still named
        /// default, so the JSON key default binds to it.
        /// </summary>
        public string @default { get; set; }
        public string marketing { get; set; }
        public string analysis { get; set; }
        public string video { get; set; }
        public string date { get; set; }
        public string updated { get; set; }
        /// <summary>
        /// Nullable, so an absent or null free key stays null and can be told apart from false.
        /// </summary>
        public bool? free { get; set; }
        /// <summary>
        /// Typed as object, so any JSON token is accepted; Newtonsoft yields a primitive for
        /// scalars and a JObject or JArray for containers, and readers must test the runtime type.
        /// </summary>
        public object result { get; set; }
        public long published { get; set; }
        public bool IsLocked { get; set; }
        public string type { get; set; }

        public SAOMetaData metadata { get; set; }
        public string bettype { get; set; }

    }

    public class SAOColors
    {
        public string primary { get; set; }
        public string secondary { get; set; }
    }

    /// <summary>
    /// Counts and rankings are long?, so a value the JSON leaves out stays null rather than 0;
    /// starting_pitcher, records and scoring are nested objects that stay null when their keys are
    /// absent.
    /// </summary>
    public class SAOTeam
    {
        public string hashtag { get; set; }
        public string key { get; set; }
        public long? rotation { get; set; }
        public long? score { get; set; }
        public string logo { get; set; }
        public string mascot { get; set; }
        public string city { get; set; }
        public string standings { get; set; }
        public long? rank { get; set; }
        public long? seed { get; set; }
        public string conference { get; set; }
        public SAOColors colors { get; set; }
        public SAOPlayer starting_pitcher { get; set; }
        public SAORecordRoot records { get; set; }
        public SAOScoringPPG scoring { get; set; }
        public string record { get; set; }
    }

    public class SAORecordRoot
    {
        public SAORecord moneyline { get; set; }
        public SAORecord division { get; set; }
        public SAORecord spread { get; set; }
        public SAORecord total { get; set; }
    }

    public class SAOScoringPPG
    {
        public double? ppg { get; set; }
        public double? oppg { get; set; }
    }

    public class SAORecord
    {
        public long? wins { get; set; }
        public long? losses { get; set; }
        public long? ties { get; set; }
    }

    /// <summary>
    /// Each side pairs an SAOOdds with a book held as a key/value pair, the same shape as one entry
    /// of SAOOddsData.books, so the key travels with the book; VIOddsPair below keeps only the
    /// book.
    /// </summary>
    public class SAOOddsPair
    {
        public SAOOdds top { get; set; }
        public KeyValuePair<string, SAOBookObject> topBook { get; set; }
        public SAOOdds bottom { get; set; }
        public KeyValuePair<string, SAOBookObject> bottomBook { get; set; }
    }

    public class VIOddsPair
    {
        public SAOOdds top { get; set; }
        public SAOBookObject topBook { get; set; }
        public SAOOdds bottom { get; set; }
        public SAOBookObject bottomBook { get; set; }
    }

    public class SAOGolfOddsPair
    {
        public SAOOdds bestodds { get; set; }
        public KeyValuePair<string, SAOBookObject> bestbook { get; set; }
    }

    /// <summary>
    /// Shared shape for priced markets: game lines in SAOSet, props lists in SAOAllOdds and
    /// SAOPlayerData, and SAOGame suggestions. value and progress are non-nullable doubles, so a
    /// missing key leaves 0, while a JSON null makes Newtonsoft throw.
    /// </summary>
    public class SAOOdds
    {
        public string id { get; set; }
        public long? date { get; set; }
        public string edge { get; set; }
        public double value { get; set; }
        public string favorite { get; set; }
        public long? away { get; set; }
        public long? home { get; set; }
        public string stat { get; set; }
        public string abbr { get; set; }
        public string description { get; set; }
        public string period { get; set; }
        public long? current { get; set; }
        public double? projection { get; set; }
        public SAOTeam team { get; set; }
        public SAOPlayer player { get; set; }
        public long? over { get; set; }
        public long? under { get; set; }
        public string side { get; set; }
        public string link { get; set; }
        /// <summary>
        /// Maps a string key to another SAOOdds, so the type nests inside itself, and each nested
        /// entry can carry its own comparison dictionary in turn.
        /// </summary>
        public Dictionary<string, SAOOdds> comparison { get; set; }
        public SAOTrendData parity { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public double progress { get; set; }
        public string game { get; set; }
        public long? start { get; set; }
        public bool? available { get; set; }
        public string outcome { get; set; }
        public SAOMeta meta { get; set; }
        /// <summary>
        /// Routes reading through MetadataConverter, so an array-shaped metadata value becomes null
        /// instead of stopping deserialization of the odds object.
        /// </summary>
        [JsonConverter(typeof(MetadataConverter))]
        public SAOMetaData metadata { get; set; }
        public SAODelta delta { get; set; }
    }

    public class SAODelta
    {
        public long? over { get; set; }
        public long? under { get; set; }
        public long? home { get; set; }
        public long? away { get; set; }
        public string favorite { get; set; }
    }

    public class SAOMeta
    {
        public string xid { get; set; }
        public string over { get; set; }
        public string under { get; set; }
        public string home { get; set; }
        public string away { get; set; }
    }

    /// <summary>
    /// The shape MetadataConverter builds from an object token; deeplink is a non-nullable long, so
    /// it reads as 0 when the key is missing.
    /// </summary>
    public class SAOMetaData
    {
        public long deeplink { get; set; }
        public string over { get; set; }
        public string under { get; set; }
        public string home { get; set; }
        public string away { get; set; }
    }

    public class SAOCompareOdds
    {
        public long? date { get; set; }
        public string favorite { get; set; }
        public double value { get; set; }
        public long? over { get; set; }
        public long? under { get; set; }
        public long? away { get; set; }
        public long? home { get; set; }
        public string link { get; set; }
    }

    public class SAOSet
    {
        public SAOOdds moneyline { get; set; }
        public SAOOdds spread { get; set; }
        public SAOOdds total { get; set; }

        /// <summary>
        /// Starts each market as an empty SAOOdds, so when the JSON lacks one of these keys the
        /// property is an empty object rather than null; a key that is present with a null value
        /// still sets it to null.
        /// </summary>
        public SAOSet()
        {
            moneyline = new SAOOdds();
            spread = new SAOOdds();
            total = new SAOOdds();
        }
    }

    public class SAOAllOdds
    {
        public SAOSet open { get; set; }
        public List<SAOSet> trend { get; set; }
        public SAOSet current { get; set; }
        public SAOSet live { get; set; }
        public List<SAOSet> movements { get; set; }
        /// <summary>
        /// These feed keys contain spaces, so each props list needs an explicit name; without the
        /// attribute, Newtonsoft would look for game_props and leave the list null.
        /// </summary>
        [JsonProperty(PropertyName = "game props")]
        public List<SAOOdds> game_props { get; set; }
        [JsonProperty(PropertyName = "team props")]
        public List<SAOOdds> team_props { get; set; }
        [JsonProperty(PropertyName = "player props")]
        public List<SAOOdds> player_props { get; set; }
    }

    public class SAOOddsCompareExpertPick
    {
        public bool player_prop { get; set; }
        public bool team_prop { get; set; }
        public string type { get; set; }
        public string player { get; set; }
        public SAOTeam team { get; set; }
        public string game_id { get; set; }
        public string sport { get; set; }
        public string period { get; set; }
    }

    public class SAOChanges
    {
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public SAOAllOdds odds { get; set; }
    }

    public class SAOScoresData
    {
        public long status { get; set; }
        public List<SAOGame> data { get; set; }

        /// <summary>
        /// Pre-creating the list means data is empty rather than null when the JSON has no data
        /// key.
        /// </summary>
        public SAOScoresData()
        {
            data = new List<SAOGame>();
        }
    }

    public class SAOPlayerDataRoot
    {
        public long status { get; set; }
        public SAOPlayerData data { get; set; }
    }

    public class SAOPlayerData
    {
        /// <summary>
        /// Props are grouped under arbitrary string keys taken from the JSON, and each key holds
        /// its own list of SAOOdds.
        /// </summary>
        public Dictionary<string, List<SAOOdds>> props { get; set; }
    }

    public class SAOBooksData
    {
        public long status { get; set; }
        public List<SAOBookObject> data { get; set; }
    }

    public class SAOTrendData
    {
        public double? away { get; set; }
        public double? home { get; set; }
        /// <summary>
        /// Keys ending in a dollar sign are not legal identifiers, so away$, home$, over$ and
        /// under$ bind to the *_money properties, while the plain keys bind to the same-named
        /// doubles.
        /// </summary>
        [JsonProperty(PropertyName = "away$")]
        public double? away_money { get; set; }
        [JsonProperty(PropertyName = "home$")]
        public double? home_money { get; set; }
        public double? over { get; set; }
        public double? under { get; set; }
        [JsonProperty(PropertyName = "over$")]
        public double? over_money { get; set; }
        [JsonProperty(PropertyName = "under$")]
        public double? under_money { get; set; }
    }

    public class SAOOddsMovements
    {
        public List<SAOSet> current { get; set; }
    }

    public class SAOScoring
    {
        public long? away { get; set; }
        public long? home { get; set; }
        public string period { get; set; }
    }

    public class SAOStats
    {
        /// <summary>
        /// For each side, a string key maps to a list of rows, and each row is an open
        /// string-to-object dictionary, so stat names and columns follow the JSON rather than fixed
        /// properties.
        /// </summary>
        public Dictionary<string, List<Dictionary<string, object>>> away { get; set; }
        public Dictionary<string, List<Dictionary<string, object>>> home { get; set; }
    }

    public class SAOBoxscore
    {
        public List<SAOScoring> scoring { get; set; }
        public SAOStats stats { get; set; }
        public SAOTeamStats team { get; set; }
    }

    public class SAOTeamStats
    {
        /// <summary>
        /// Values are non-nullable longs, so each entry's JSON value must convert to an integer; a
        /// null entry makes Newtonsoft throw.
        /// </summary>
        public Dictionary<string, long> away { get; set; }
        public Dictionary<string, long> home { get; set; }
    }

    /// <summary>
    /// One shape serves all sports: every field is nullable or a reference type, so fields
    /// belonging to other sports simply stay null.
    /// </summary>
    public class SAOStatus
    {
        public string state { get; set; }
        public string period { get; set; }
        public string time { get; set; }
        public long? inning { get; set; } //MLB
        public string half { get; set; } //MLB
        public long? balls { get; set; } //MLB
        public long? strikes { get; set; } //MLB
        public long? outs { get; set; } //MLB
        public bool? first { get; set; } //MLB
        public bool? second { get; set; } //MLB
        public bool? third { get; set; } //MLB
        public SAOPlayer pitcher { get; set; } //MLB
        public SAOPlayer hitter { get; set; } //MLB
        public string possession { get; set; } // NFL/NBA/NHL
        public long? down { get; set; } // NFL
        public long? distance { get; set; } // NFL
        public SAOTimeouts timeouts { get; set; }
        public long? yardline { get; set; }
        public string territory { get; set; } //NFL
        public string redzone { get; set; } //NFL
    }

    public class SAOTimeouts
    {
        public long? home { get; set; }
        public long? away { get; set; }
    }

    
    /// <summary>
    /// All four counts are non-nullable longs, so missing keys read as 0 and a JSON null fails
    /// conversion.
    /// </summary>
    public class SAOSeries
    {
        public long home { get; set; }
        public long away { get; set; }
        public long game { get; set; }
        public long max { get; set; }
    }

    /// <summary>
    /// The central event record. It is the element type of the scores, odds and bracket event
    /// lists, and it carries both the odds sets and the picks for the event. changes reuses the
    /// game's own team and odds types. Nullable away_score and home_score sit beside the score
    /// fields inside away and home.
    /// </summary>
    public class SAOGame
    {
        public int eventCardAd { get; set; }

        public BAMPromotion promo { get; set; }
        public long id { get; set; }
        public string state { get; set; }
        public SAOStatus status { get; set; }
        public SAOSeries series { get; set; }
        public long date { get; set; }
        public double progress { get; set; }
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public string channel { get; set; }
        public string last { get; set; }
        public SAOAllOdds odds { get; set; }
        public SAOChanges changes { get; set; }
        public string sport { get; set; }
        public string favorite { get; set; }
        public string spot { get; set; }
        public string bracket { get; set; }
        public long? round { get; set; }
        public List<string> order { get; set; }
        public SAOBoxscore boxscore { get; set; }
        public List<SAOPossession> possessions { get; set; }
        public VIPicks picks { get; set; }
        public SAOSet consensus_picks { get; set; }
        public List<SAOOdds> suggestions { get; set; }
        /// <summary>
        /// As on SAOOdds, an array in place of an object reads as null here.
        /// </summary>
        [JsonConverter(typeof(MetadataConverter))]
        public SAOMetaData metadata { get; set; }
        public long? away_score { get; set; }
        public long? home_score { get; set; }
    }

    /// <summary>
    /// Attached through [JsonConverter] attributes on SAOOdds.metadata and SAOGame.metadata;
    /// CanConvert only matters when the converter is registered in a serializer's converter list,
    /// where it claims SAOMetaData alone.
    /// </summary>
    public class MetadataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(SAOMetaData);
        }

        /// <summary>
        /// Picks a path from the current token. An object is deserialized normally, an array is
        /// consumed and discarded, and any other token, such as null, a string or a number, yields
        /// null. Example: an object with deeplink 5 gives an SAOMetaData with deeplink 5, while an
        /// empty array gives null.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType,
                                    object existingValue, JsonSerializer serializer)
        {

            // The depth of the metadata value's first token, kept so the catch block can advance
            // the reader back out to this level.
            int depth = reader.Depth;
            try
            {
                if (reader.TokenType == JsonToken.StartObject)
                {
                    // This leaves the reader on the closing brace, as a converter must, so the
                    // parent goes on with its next property.
                    return serializer.Deserialize<SAOMetaData>(reader);
                }
                // If not; then we simply continue until we hit the endarray
                else if (reader.TokenType == JsonToken.StartArray)
                {
                    // Reads forward until the first end-of-array token, so the reader ends on that
                    // token and the parent resumes after it; for an empty array, the first Read
                    // already lands there.
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray) { }

                    return null;
                }
                else
                {
                    // Scalars and null are single tokens, so nothing needs to be consumed before
                    // returning.
                    return null;
                }
            }
            catch
            {
                // Something went wrong, so let's just skip what we did
                reader.Skip();
                // Skip finishes the token the reader is on, then the loop keeps reading while the
                // reader sits deeper than the starting depth, stopping at the end of input if Read
                // returns false.
                while (reader.Depth > depth && reader.Read()) { }
                // Any exception is swallowed: the rest of the current value is skipped and the
                // value becomes null, so deserialization of the parent object goes on.
                return null;
            }
        }

        /// <summary>
        /// Writes with the serializer's normal handling, so no array form is produced; a metadata
        /// value that was read from an array is already null by then.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }

    /// <summary>
    /// date is an int here, while SAOGame.date is a long, so a value outside the Int32 range cannot
    /// be read into this type.
    /// </summary>
    public class VIEvent
    {
        public long id { get; set; }
        public string sport { get; set; }
        public string state { get; set; }
        public int date { get; set; }
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
    }

    public class VIMeta
    {
        /// <summary>
        /// The @ escape gives a property named event, bound to the event key, holding a full
        /// SAOGame.
        /// </summary>
        public SAOGame @event { get; set; }
        public SAOTeam team { get; set; }
        public SAOPlayer player { get; set; }
    }

    public class VIMarket
    {
        public string id { get; set; }
        public string sport { get; set; }
        public long event_id { get; set; }
        /// <summary>
        /// team_id and period are typed as object, so they accept whatever token the JSON holds,
        /// number or string alike; callers must check the runtime type before use.
        /// </summary>
        public object team_id { get; set; }
        public string player_id { get; set; }
        public object period { get; set; }
        public string stat { get; set; }
        public VIMeta meta { get; set; }
        public Dictionary<string,SAOOdds> comparison { get; set; }
    }

    public class VIPicks
    {
        public List<VIUser> users { get; set; }
        public List<string> types { get; set; }
        public long count { get; set; }
    }

    public class VIGameUserPick
    {
        public VIUser user { get; set; }
        public SAOGame game { get; set; }
    }

    public class VIUser
    {
        public string guid { get; set; }
        public string name { get; set; }
        public string avatar { get; set; }
        public string slug { get; set; }
        public string last { get; set; }
        public string remember { get; set; }
        public string bio { get; set; }
        /// <summary>
        /// Keys with spaces are bound explicitly to the PascalCase counters; these are non-nullable
        /// longs, so a missing key reads as 0.
        /// </summary>
        [JsonProperty("game lines")]
        public long GameLines { get; set; }
        [JsonProperty("team props")]
        public long TeamProps { get; set; }
        [JsonProperty("player props")]
        public long PlayerProps { get; set; }
    }

    public class VIEventPick
    {
        public long id { get; set; }
        public VIUser user { get; set; }
        public VIMarket market { get; set; }
        public string sportsbook { get; set; }
        public string side { get; set; }
        public string value { get; set; }
        public string odds { get; set; }
        public string weight { get; set; }
        public string title { get; set; }
        public string @default { get; set; }
        public string marketing { get; set; }
        public string analysis { get; set; }
        public string video { get; set; }
        public string date { get; set; }
        public string updated { get; set; }
        /// <summary>
        /// free is object here, unlike the bool? on SAOPremiumPick, so any token shape is accepted.
        /// </summary>
        public object free { get; set; }
        public object result { get; set; }
    }

    public class VIEventPicksRootObject
    {
        public List<VIEventPick> data { get; set; }
    }

    public class VIExpertRecord
    {
        public string guid { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string avatar { get; set; }
        public long count { get; set; }
        public long odds { get; set; }
        public long wins { get; set; }
        public long losses { get; set; }
        public long pushes { get; set; }
        public long roi { get; set; }
    }

    public class VIExpertRecordTimeFrame
    {
        public List<VIExpertRecord> all { get; set; }
        public List<VIExpertRecord> spread { get; set; }
        public List<VIExpertRecord> total { get; set; }
        public List<VIExpertRecord> moneyline { get; set; }
        public List<VIExpertRecord> props { get; set; }
    }

    /// <summary>
    /// The outer keys come straight from the JSON, and each maps to one VIExpertRecordTimeFrame of
    /// per-market lists.
    /// </summary>
    public class VIExpertRecordRoot
    {
        public Dictionary<string, VIExpertRecordTimeFrame> data { get; set; }
    }

    /// <summary>
    /// A lighter game shape: it shares the core fields of SAOGame but has no picks, promo, series,
    /// metadata or changes.
    /// </summary>
    public class SAOOddsGame
    {
        public long id { get; set; }
        public string state { get; set; }
        public string sport { get; set; }
        public SAOStatus status { get; set; }
        public long date { get; set; }
        public SAOTeam away { get; set; }
        public SAOTeam home { get; set; }
        public string favorite { get; set; }
        public double progress { get; set; }
        public SAOAllOdds odds { get; set; }
        public SAOBoxscore boxscore { get; set; }
        public List<SAOPossession> possessions { get; set; }
    }

    public class SAOSummary
    {
        public long? plays { get; set; }
        public long? points { get; set; }
        public long? yards { get; set; }
        public string time { get; set; }
    }

    /// <summary>
    /// points, runs and goals are separate nullable counts, and whichever ones the JSON omits stay
    /// null.
    /// </summary>
    public class SAOPlay
    {
        public string type { get; set; }
        public string description { get; set; }
        public SAOStatus status { get; set; }
        public string possession { get; set; }
        public string team { get; set; }
        public long? points { get; set; }
        public long? runs { get; set; }
        public long? goals { get; set; }
        public List<SAOPlayer> players { get; set; }
        public SAOScore score { get; set; }
    }

    /// <summary>
    /// SAOPlayer and SAOTeam reference each other, through team here and starting_pitcher there, so
    /// when writing, an object graph whose instances actually loop back hits Newtonsoft's
    /// self-referencing loop check.
    /// </summary>
    public class SAOPlayer
    {
        public long? id { get; set; }
        public long? xid { get; set; }
        public string xml_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public long? height { get; set; }
        public long? weight { get; set; }
        public string birthDate { get; set; }
        public string birthCity { get; set; }
        public string birthState { get; set; }
        public SAOPlayerStats stats { get; set; }
        public SAOPlayerStats totals { get; set; }
        public SAOTeam team { get; set; }
        public string image { get; set; }
    }

    public class SAOPlayerStats
    {
        public long? completions { get; set; }
        public long? receptions { get; set; }
        public long? strikeouts { get; set; }
        public long? rbis { get; set; }
        public long? hits { get; set; }
        /// <summary>
        /// Keys with spaces need explicit names; without them, these four properties would stay
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "home runs")]
        public long? home_runs { get; set; }
        [JsonProperty(PropertyName = "passing yards")]
        public long? passing_yards { get; set; }
        [JsonProperty(PropertyName = "receiving yards")]
        public long? receiving_yards { get; set; }
        [JsonProperty(PropertyName = "rushing yards")]
        public long? rushing_yards { get; set; }
    }

    /// <summary>
    /// home and away are non-nullable, so a missing key reads as 0 rather than null, unlike the
    /// nullable counts in SAOScoring.
    /// </summary>
    public class SAOScore
    {
        public long home { get; set; }
        public long away { get; set; }
    }

    public class SAOPossession
    {
        public string possession { get; set; }
        public string result { get; set; }
        public long? points { get; set; }
        public SAOSummary summary { get; set; }
        public List<SAOPlay> plays { get; set; }
        public SAOScore score { get; set; }
    }

    /// <summary>
    /// The JSON uses camelCase keys; the attributes bind them to snake_case properties, while
    /// title, terms and logo bind by their own names.
    /// </summary>
    public class VIBonusObject
    {
        [JsonProperty(PropertyName = "brandName")]
        public string brand_name { get; set; }
        [JsonProperty(PropertyName = "brandSlug")]
        public string brand_slug { get; set; }
        [JsonProperty(PropertyName = "bonusCode")]
        public string bonus_code { get; set; }
        [JsonProperty(PropertyName = "squareLogo")]
        public string square_logo { get; set; }
        public string title { get; set; }
        public string terms { get; set; }
        public string logo { get; set; }
    }

    public class VIBonusRoot
    {
        public long status { get; set; }
        public List<VIBonusObject> data { get; set; }
    }

    public class SAOBookObject
    {
        public long id { get; set; }
        public long? order { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string logo { get; set; }
        public string icon { get; set; }
        public string color { get; set; }
        public string link { get; set; }
        public bool @default { get; set; }
        public bool hasdata { get; set; }
        public SAOBookLink book { get; set; }

        /// <summary>
        /// Value equality on name and id only; slug, logo, link and the other fields are ignored.
        /// An exact type match is required, so a subclass instance never equals a base instance.
        /// Example: two books with id 3 and name X but different logos are equal, so a HashSet
        /// keeps only one of them.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            SAOBookObject ab = (SAOBookObject)obj;

            return (name == ab.name) && (id == ab.id);
        }

        public override int GetHashCode()
        {
            // Concatenates name and id so that equal books hash alike; a null name concatenates as
            // empty. Different books can still collide: name a1 with id 2 and name a with id 12
            // both give a12, which only costs extra Equals checks.
            return (name + id.ToString()).GetHashCode();
        }
    }

    public class SAOBracketRegionsObject
    {
        /// <summary>
        /// Hyphenated keys are not legal identifiers, so each region is bound explicitly.
        /// </summary>
        [JsonProperty("left-top")]
        public string lefttop { get; set; }
        [JsonProperty("left-bottom")]
        public string leftbottom { get; set; }
        [JsonProperty("right-top")]
        public string righttop { get; set; }
        [JsonProperty("right-bottom")]
        public string rightbottom { get; set; }
    }

    public class SAOBracketData
    {
        public SAOBracketRegionsObject bracket { get; set; }
        public List<SAOGame> events { get; set; }
    }

    public class SAOBracketRootObject
    {
        public SAOBracketData data { get; set; }
    }

    public class SAOOddsData
    {
        /// <summary>
        /// Books are keyed by the JSON's own string keys, and the events alongside them are full
        /// SAOGame objects.
        /// </summary>
        public Dictionary<string, SAOBookObject> books { get; set; }
        public List<SAOGame> events { get; set; }
    }

    public class SAOOddsRootObject
    {
        public SAOOddsData data { get; set; }
    }

    #endregion
    #region SAO Golf
    
    public class SAOGolfRoundsObject
    {
        public long number { get; set; }
        public long score { get; set; }
    }

    public class SAOGolfCurrentObject
    {
        public long? rank { get; set; }
        public long? score { get; set; }
        public string status { get; set; }
        public List<SAOGolfRoundsObject> rounds { get; set; }
    }

    /// <summary>
    /// over is a non-nullable long while under is long?, so a missing over reads as 0 but a missing
    /// under stays null; current holds rank, score, status and per-round results.
    /// </summary>
    public class SAOGolfOddsObject
    {
        public long? date { get; set; }
        public string stat { get; set; }
        public SAOPlayer player { get; set; }
        public string favorite { get; set; }
        public double value { get; set; }
        public double? projection { get; set; }
        public long over { get; set; }
        public long? under { get; set; }
        public Dictionary<string, SAOOdds> comparison { get; set; }
        public string description { get; set; }
        public string game { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public double? progress { get; set; }
        public SAOGolfCurrentObject current { get; set; }
    }
    
    public class SAOGolfMarketOddsData
    {
        public Dictionary<string, SAOBookObject> books { get; set; }
        /// <summary>
        /// event is a C# keyword, so the key is bound by name to this_event rather than through an
        /// @ escape as in VIMeta.
        /// </summary>
        [JsonProperty(PropertyName = "event")]
        public SAOGame this_event { get; set; }
        public List<SAOGolfOddsObject> markets { get; set; }
    }

    #endregion
}
