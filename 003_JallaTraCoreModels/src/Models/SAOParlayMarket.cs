namespace JallaTra.Core.Models
{
    /// <summary>
    /// One leg of a parlay: a market (odds) of a game, the side picked, the book it is bet at and
    /// the simulated chance of that side, as a whole percent. type is "game_line", "team_prop" or
    /// "player_prop".
    /// </summary>
    public class SAOParlayMarket
    {
        /// <summary>
        /// The only constructor, so Newtonsoft.Json builds copies through it; the parameter binds to
        /// the "sport" key.
        /// </summary>
        public SAOParlayMarket(string sport)
        {
            this.sport = sport;
        }

        public string sport { get; set; }
        public string book { get; set; }
        public string type { get; set; }
        public string side { get; set; }
        public long percent { get; set; }
        public SAOOdds odds { get; set; }
        public SAOGame game { get; set; }
    }
}
