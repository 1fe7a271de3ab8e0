/*
 * Plain data shapes for pushed offers. PushOffersObject carries a type string, a Filters object
 * holding sites and sports lists, and a list of OfferMessage entries. PushAlertOffer is a flat
 * four-field record.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// Both lists are List&lt;object&gt;, so their element types depend on whoever fills them; when
    /// read from JSON, Newtonsoft yields primitives or JToken values.
    /// </summary>
    public class Filters
    {
        public List<object> sites { get; set; }
        public List<object> sports { get; set; }
    }

    public class OfferMessage
    {
        public string icon { get; set; }
        public string name { get; set; }
        public string tags { get; set; }
        public string description { get; set; }
        public string lhq { get; set; }
        public string route { get; set; }
        public string live { get; set; }
        public string live_original { get; set; }
        public string arn { get; set; }
    }

    public class PushOffersObject
    {
        public Filters filters { get; set; }
        public List<OfferMessage> message { get; set; }
        public string type { get; set; }
    }

    public class PushAlertOffer
    {
        public int id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string url { get; set; }
    }
}
