/*
 * Plain property classes holding an ad placement's promotions. Each promotion carries an id, an
 * alternate link, images tagged with a type name, impression URLs, and affiliate and campaign ids.
 * Weights are kept in a list separate from the promotions. No class has logic.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// The ad server's promotions for one placement, with a weight per promotion.
    /// </summary>
    public class BAMRoot
    {
        public string location { get; set; }
        public List<long> weightings { get; set; }
        public List<BAMPromotion> promotions { get; set; }
    }

    public class BAMPromotion
    {
        public long id { get; set; }
        public string alternate_link { get; set; }
        public List<BAMImage> images { get; set; }
        public BAMAdditionalAttributes additional_attributes { get; set; }
        /// <summary>
        /// Affiliate and campaign both reuse BAMIdObject, a wrapper that holds only an id.
        /// </summary>
        public BAMIdObject affiliate { get; set; }
        public BAMIdObject campaign { get; set; }
    }

    public class BAMAdditionalAttributes
    {
        public List<string> impression_urls { get; set; }
    }

    public class BAMIdObject
    {
        public long id { get; set; }
    }

    public class BAMImage
    {
        public string image_url { get; set; }
        /// <summary>
        /// The type is an object whose only field is a name, not a plain string.
        /// </summary>
        public BAMImageType image_type { get; set; }
    }

    public class BAMImageType
    {
        public string name { get; set; }
    }
}
