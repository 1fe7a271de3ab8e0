/*
 * Deserializes sample feed JSON with Newtonsoft.Json into the score, pick, pick-type and salary
 * models. It checks that absent fields keep their defaults, that nulls stay null, and that
 * metadata of the wrong shape is read as null rather than failing the whole game.
 */
using System.Collections.Generic;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xunit;

namespace Tests
{
    // The feeds' JSON read into 003's models with the settings the apps use.
    public class FeedModelTests
    {
        /// <summary>
        /// Every deserialization below shares these settings, so property names are resolved in
        /// camel case.
        /// </summary>
        static readonly JsonSerializerSettings AppSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        [Fact]
        public void ScoresAndPicksFeedsReadIntoTheModels()
        {
            // The three games differ only in metadata: the first is an array, the second an object
            // with an int deeplink, and the third an object with a null deeplink. Only the first
            // game carries scores, colors and odds.
            var scores = JsonConvert.DeserializeObject<SAOScoresData>(@"{""status"":1,""data"":[
                {""id"":7,""date"":1700000000,""away"":{""key"":""NYJ"",""score"":null,""colors"":{""primary"":""#112233""}},
                 ""home"":{""key"":""BUF"",""score"":21},""metadata"":[1,2],""odds"":{""current"":{""spread"":{""away"":-3.5}}}},
                {""id"":8,""metadata"":{""deeplink"":5,""home"":""h""}},
                {""id"":9,""metadata"":{""deeplink"":null,""home"":""h""},""home"":{""key"":""MIA""}}]}", AppSettings);

            Assert.Equal(3, scores.data.Count);
            var game = scores.data[0];
            Assert.Equal(1700000000, game.date);
            Assert.Null(game.away.score);
            Assert.Equal(21, game.home.score);
            Assert.Equal("#112233", game.away.colors.primary);
            Assert.Null(game.metadata);                       // array-shaped metadata becomes null
            Assert.Equal(5, scores.data[1].metadata.deeplink); // object-shaped metadata is read
            Assert.Equal("MIA", scores.data[2].home.key);       // unreadable metadata is passed over whole
            // The JSON has no eventCardAd, so the member keeps its default of 0.
            Assert.Equal(0, game.eventCardAd);

            var picks = JsonConvert.DeserializeObject<SAOEventPicksRootObject>(
                @"{""data"":[{""id"":3,""default"":""ML"",""odds"":""-110""}]}", AppSettings);
            // default is a C# keyword, so the member is written @default.
            Assert.Equal("ML", picks.data[0].@default);
            // The pick JSON has no free key, so the member stays null.
            Assert.Null(picks.data[0].free);

            var type = JsonConvert.DeserializeObject<SAOPickType>(@"{""icon"":""i.png"",""name"":""Spread""}", AppSettings);
            Assert.Equal("i.png", type.icon);
            Assert.Equal("Spread", type.name);

            var salaries = JsonConvert.DeserializeObject<List<Salary>>(@"[{""salary"":5500.5},{""position"":""QB""}]", AppSettings);
            // 5500.5 is exact in a float, so a plain equality check holds.
            Assert.Equal(5500.5f, salaries[0].CurrentSalary);
            // The second entry has no salary key, so CurrentSalary is null rather than 0.
            Assert.Null(salaries[1].CurrentSalary);
        }
    }
}
