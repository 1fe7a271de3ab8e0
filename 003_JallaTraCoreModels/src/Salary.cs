/*
 * Salary record implementing ISalary; the JSON key salary binds to the nullable CurrentSalary.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Salary : ISalary
    {
        public long SiteId { get; set; }

        public string Position { get; set; }

        [JsonProperty("salary")]
        public float? CurrentSalary { get; set; }
    }
}
