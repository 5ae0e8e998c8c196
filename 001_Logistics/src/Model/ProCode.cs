/*
 * Scan record whose code is sent under the JSON key "Barcode", stored in SQLite keyed by Id. It
 * has the same JSON keys as BagCode except PickupRefNo, and all dates and times are strings.
 */
using SQLite;
using Newtonsoft.Json;

namespace Logistics.Model
{
   public class ProCode
    {
        /// <summary>
        /// Callers must set a distinct Id per row, because no AutoIncrement is declared.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        [JsonProperty("Location")]
        public string location { get; set; }
        [JsonProperty("Docket_No")]
        public string DocketNo { get; set; }
        [JsonProperty("Awb_Type")]
        public string AWBType { get; set; }
        [JsonProperty("Barcode")]
        public string procode { get; set; }
        [JsonProperty("ScanDate")]
        public string strscandate { get; set; }
        [JsonProperty("ScanTime")]
        public string strscantime { get; set; }
        /// <summary>
        /// Maps to the JSON key "ScanPerson" even though the C# name differs.
        /// </summary>
        [JsonProperty("ScanPerson")]
        public string msgScanPerson { get; set; }
        [JsonProperty("ReasonCode")]
        public string ReasonCode { get; set; }
        [JsonProperty("ClientId")]
        public string ClientId { get; set; }
        [JsonProperty("data_source")]
        public string source { get; set; }
        [JsonProperty("data_source_id")]
        public int sourceId { get; set; }
        [JsonProperty("data_source_code")]
        public string sourceCode { get; set; }
        [JsonProperty("ApprovalStatus")]
        public string ApprovalStatus { get; set; }
    }
}
