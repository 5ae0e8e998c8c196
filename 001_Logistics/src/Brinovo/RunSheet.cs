/*
 * Carries one run sheet record read from JSON through Newtonsoft.Json, with each property bound to
 * the JSON key of the same name.
 */
using Newtonsoft.Json;

namespace Brinovo
{
    public class RunSheet
    {
        [JsonProperty("AWBNumber")]
        public string AWBNumber { get; set; }

        [JsonProperty("Bookdate")]
        public string Bookdate { get; set; }

        [JsonProperty("Consignee")]
        public string Consignee { get; set; }

        [JsonProperty("ConsigneeAddress")]
        public string ConsigneeAddress { get; set; }

        [JsonProperty("ConsigneeContact")]
        public string ConsigneeContact { get; set; }

        [JsonProperty("ConsigneePINCode")]
        public string ConsigneePINCode { get; set; }

        /// <summary>
        /// Dates and the PIN code are kept as strings, so any parsing or validation falls to the
        /// code that reads them.
        /// </summary>
        [JsonProperty("DRSDate")]
        public string DRSDate { get; set; }

        [JsonProperty("DRSNumber")]
        public string DRSNumber { get; set; }

        [JsonProperty("PODDate")]
        public string PODDate { get; set; }

        [JsonProperty("PODName")]
        public string PODName { get; set; }
    }
}
