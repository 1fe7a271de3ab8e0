/*
 * Checks the rules DataManager's jobs use, through a subclass given default clients, an in-memory
 * settings store and empty site and sport lists. Each test builds its own Manager, so no state
 * passes from one test to another. The saved-state test writes through one manager and reads
 * through a second one on the same store, so it checks the key and format of both sides. The fetch
 * test starts a one-request local server, points the sixth client at it, then awaits that server
 * before checking the path it saw and the parsed picks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Xunit;

namespace Tests
{
    // The rules the jobs rest on: best-price marks, EV, weeks, status, favourites, the product
    // check, saved state and a fetch on its request path.
    public class CoreDataTests
    {
        /// <summary>
        /// Keeps values in a dictionary under the same namespaced keys and serialized form the base
        /// class uses; a missing key is passed to Deserialize as null.
        /// </summary>
        class MemorySettings : SettingsManager
        {
            public readonly Dictionary<string, string> Store = new Dictionary<string, string>();
            public override T Read<T>(string key) => Deserialize<T>(Store.TryGetValue(NamespacedKey(key), out var s) ? s : null);
            public override bool Write<T>(string key, T value) { Store[NamespacedKey(key)] = Serialize(value); return true; }
        }

        class Manager : DataManager
        {
            /// <summary>
            /// Only the sixth client gets a base address, which the fetch test sets to its local
            /// server.
            /// </summary>
            public Manager(MemorySettings settings, string slateBase = null)
                : base(new HttpClient(), new HttpClient(), new HttpClient(), new HttpClient(), new HttpClient(), new HttpClient(slateBase), new HttpClient(), new HttpClient(), new HttpClient(), settings, new List<ISite>(), new List<ISport>(), true) { }
            public override ISite PreferredSite { get => _PreferredSite; set => _PreferredSite = value; }
            public override ISport PreferredSport { get => _PreferredSport; set => _PreferredSport = value; }
        }

        [Fact]
        public void BestPricesAreMarkedPerSide()
        {
            var dm = new Manager(new MemorySettings());
            var a = new SAOOdds { away = -110, home = -105, value = 3.5, favorite = "away", over = -110, under = -110 };
            var b = new SAOOdds { away = +120, home = -140, value = 3, favorite = "away", over = -105, under = -115 };
            var total = new Dictionary<string, SAOOdds> { ["a"] = new SAOOdds { value = 44.5, over = -110, under = -110 }, ["b"] = new SAOOdds { value = 45.5, over = -110, under = -110 } };
            var cmp = new Dictionary<string, SAOOdds> { ["a"] = a, ["b"] = b };

            // Away moneyline: +120 at book b pays more than -110 at a, and for home -105 at a
            // beats -140 at b.
            Assert.True(dm.isBestMoneyline(cmp, b, home: false));
            Assert.False(dm.isBestMoneyline(cmp, a, home: false));
            Assert.True(dm.isBestMoneyline(cmp, a, home: true));
            Assert.True(dm.isBestSpread(cmp, b, home: false));   // away gives 3 points, not 3.5
            Assert.True(dm.isBestSpread(cmp, a, home: true));    // home gets 3.5
            // With both totals at -110, the over is best on the lower line and the under on the
            // higher one.
            Assert.True(dm.isBestTotal(total, total["a"], true));   // over the lower line
            Assert.True(dm.isBestTotal(total, total["b"], false));  // under the higher line
            // With no comparison there is no best price, so the result is false.
            Assert.False(dm.isBestTotal(null, a, true));

            var books = new List<SAOBookObject> { new SAOBookObject { id = 1, name = "a" }, new SAOBookObject { id = 2, name = "b" } };
            var pair = dm.getBestOddsList(new SAOOdds { comparison = cmp }, books, "moneyline");
            // Books are matched to comparison entries by name; the top book is b and the bottom is
            // a, the books of the best away and best home prices above.
            Assert.Equal("b", pair.topBook.name);
            Assert.Equal("a", pair.bottomBook.name);
        }

        [Fact]
        public void ExpectedValueOfAPriceAtAChance()
        {
            var dm = new Manager(new MemorySettings());
            // At +100 a win pays 100 on 100 staked: 0.6 * 100 - 0.4 * 100 = 20.
            Assert.Equal(20f, dm.getEVFloat(100, 60));
            // At -200 a win pays 50 on 100: 0.5 * 50 - 0.5 * 100 = -25.
            Assert.Equal(-25f, dm.getEVFloat(-200, 50));
            // 0.5 * 200 - 0.5 * 100 = 50, written with a sign and one decimal.
            Assert.Equal("+50.0%", dm.getEVPercent(200, 50));
        }

        [Fact]
        public void SportWeekStatusAndFavourite()
        {
            var dm = new Manager(new MemorySettings());
            var nfl = new Sport { Id = 1, SeasonStart = new DateTime(2026, 9, 10) };
            var cfb = new Sport { Id = 7, SeasonStart = new DateTime(2026, 8, 29) };
            // Two days after the season starts is week 0 and seven days is week 1; twenty-eight
            // days before is -4, and a date months away gives 0.
            Assert.Equal(0, dm.getSAOSportWeekFromDate(new DateTime(2026, 9, 12), nfl));
            Assert.Equal(1, dm.getSAOSportWeekFromDate(new DateTime(2026, 9, 17), nfl));
            Assert.Equal(-4, dm.getSAOSportWeekFromDate(new DateTime(2026, 8, 13), nfl));
            Assert.Equal(0, dm.getSAOSportWeekFromDate(new DateTime(2026, 6, 1), nfl));
            // Eight days after the college season starts is already week 2, so the week count
            // depends on the sport as well as the day gap.
            Assert.Equal(2, dm.getSAOSportWeekFromDate(new DateTime(2026, 9, 6), cfb));

            // A final game shows only Final, with the period dropped; live and delayed games join
            // period and clock with a space, or with a line break when the flag is true.
            Assert.Equal("Final", dm.getGameStatus(new SAOStatus { state = "final", period = "4th" }, false));
            Assert.Equal("Half", dm.getGameStatus(new SAOStatus { state = "halftime" }, false));
            Assert.Equal("3rd 4:12", dm.getGameStatus(new SAOStatus { state = "live", period = "3rd", time = "4:12" }, false));
            Assert.Equal("3rd\n4:12", dm.getGameStatus(new SAOStatus { state = "delayed", period = "3rd", time = "4:12" }, true));
            // An inning is shown instead of a period, with the bottom half shortened to Bot.
            Assert.Equal("Bot 7th", dm.getGameStatus(new SAOStatus { state = "live", inning = 7, half = "bottom" }, false));
            Assert.Equal("2nd & 7", dm.getDownDistance(new SAOStatus { down = 2, distance = 7 }));
            Assert.Equal("", dm.getGameStatus(new SAOStatus { state = "scheduled" }, false));

            // The favourite side is lower-cased, and null odds give null.
            Assert.Equal("home", dm.getFavorite(new SAOOdds { favorite = "Home" }));
            Assert.Null(dm.getFavorite(null));
        }

        [Fact]
        public void ProductCheckCountsOnlyHeldUnexpiredProducts()
        {
            var settings = new MemorySettings();
            var dm = new Manager(settings);
            Assert.False(dm.hasProductWithId(1000));

            UserObject User(string expires) => new UserObject { data = new UserData { results = new UserResults { id = 5, products = new List<UserProduct> { new UserProduct { product_id = 1000, expires_at = expires } } } } };
            dm.thisUser = User(DateTime.UtcNow.AddDays(-1).ToString("o"));
            Assert.False(dm.hasProductWithId(1000));
            dm.thisUser = User(DateTime.UtcNow.AddDays(30).ToString("o"));
            Assert.True(dm.hasProductWithId(1000));
            Assert.False(dm.hasProductWithId(2000));
            // A product tied to one game's access id no longer counts for a plain check, only for
            // a check naming that same id.
            dm.thisUser.data.results.products[0].access_id = "nfl/7";   // one game's pass
            Assert.False(dm.hasProductWithId(1000));
            Assert.True(dm.hasProductWithId(1000, "nfl/7"));

            // Without a user only a verified purchase saved on the device counts, until it expires.
            dm.thisUser = null;
            settings.Write("ANONYMOUS", true);
            Assert.False(dm.hasProductWithId(1000));
            // The saved value is the purchase's expiry, stored under the first of
            // SAO_iOS_Products, which the check reads for product 1000.
            settings.Write(dm.SAO_iOS_Products[0], DateTime.UtcNow.AddDays(-2).ToString("o"));
            Assert.False(dm.hasProductWithId(1000));
            settings.Write(dm.SAO_iOS_Products[0], DateTime.UtcNow.AddDays(2).ToString("o"));
            Assert.True(dm.hasProductWithId(1000));
        }

        [Fact]
        public async Task SavedStateIsReadBackAndCounted()
        {
            var settings = new MemorySettings();
            var dm = new Manager(settings);
            // One saved game and one saved prop, which the count further down adds together as 2.
            dm.myGamesData.games["nfl"] = new List<SAOSavedGame> { new SAOSavedGame { gameid = 7, date = 1 } };
            dm.myGamesData.props["nba"] = new List<SAOSavedProp> { new SAOSavedProp { propid = "nba.1.pts" } };
            dm.userPreferenceData.primaryBook = new SAOBookObject { id = 3, name = "Book" };
            Assert.True(await dm.writeMyGamesData());
            Assert.True(await dm.writeMyPrimaryBookData());

            // A second manager on the same store starts empty and gets everything from the read.
            var again = new Manager(settings);
            await again.readAllPreferences();
            Assert.Equal(7, again.myGamesData.games["nfl"][0].gameid);
            Assert.Equal("Book", again.userPreferenceData.primaryBook.name);
            Assert.Equal(2, again.getNumFavorites());
        }

        [Fact]
        public async Task PicksAreFetchedOnTheCallersPath()
        {
            // Binding to port 0 gets a port the system reports free, which is then released for
            // the HTTP listener.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                string seen = null;
                // Answers exactly one request with one pick and records the path and query it was
                // sent.
                var serve = Task.Run(async () =>
                {
                    var ctx = await listener.GetContextAsync();
                    seen = ctx.Request.Url.PathAndQuery;
                    var body = Encoding.UTF8.GetBytes(@"{""data"":[{""id"":3,""title"":""Lock"",""published"":5}]}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                });

                var dm = new Manager(new MemorySettings(), $"http://127.0.0.1:{port}/");
                var picks = await dm.getSAOPicks("sports/nfl/picks", true);
                await serve;

                // The path is joined to the client's base, and the premium flag is sent as
                // premium=true.
                Assert.Equal("/sports/nfl/picks?premium=true", seen);
                Assert.Equal("Lock", dm.getPremiumPicksList(picks)[0].title);
            }
        }
    }
}
