using System.Collections.Generic;

namespace JallaTra.Core.Push
{
    /// <summary>
    /// A topic of the push service: its identifier (e.g. "alerts-sao-picks-nba") and the title shown
    /// beside its switch.
    /// </summary>
    public class PushTopic
    {
        public PushTopic(string identifier, string title)
        {
            Identifier = identifier;
            Title = title;
        }

        public string Identifier { get; }
        public string Title { get; }
    }

    /// <summary>
    /// A favourites alert, kept as a tag on the device (id set to "1" when on) rather than as a
    /// topic subscription.
    /// </summary>
    public class FavoritesPushTopic
    {
        public FavoritesPushTopic(string id, string title)
        {
            this.id = id;
            this.title = title;
        }

        public string id { get; set; }
        public string title { get; set; }
    }

    /// <summary>
    /// A titled group of topics, shown as one table section.
    /// </summary>
    public class PushCategory
    {
        public string title { get; set; }
        public List<PushTopic> topics { get; set; }
    }

    public class PushCategoryObject
    {
        public List<PushCategory> categories { get; set; }
    }

    /// <summary>
    /// This device as the push service knows it; id is the device's push token.
    /// </summary>
    public class PushDevice
    {
        public string id { get; set; }
    }

    /// <summary>
    /// This device's subscription to one topic, with the signed-in user (or null) it was made for.
    /// </summary>
    public class PushSubscription
    {
        public string topic { get; set; }
        public string userId { get; set; }
    }
}
