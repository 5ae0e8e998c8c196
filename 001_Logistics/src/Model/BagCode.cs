/*
 * Scan record for a bag, stored as a SQLite row and exchanged as JSON under the JsonProperty names
 * instead of the C# property names. Scan date and time stay plain strings, so nothing here parses
 * or checks their format. Unlike the other scan models, it also carries a pickup reference number.
 */
using SQLite;
using Newtonsoft.Json;


namespace Logistics.Model
{
    public class BagCode
    {
        /// <summary>
        /// There is no AutoIncrement, so each row needs a distinct Id before insert; a second row
        /// with the same Id, such as the default 0, breaks the primary key.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        [JsonProperty("Location")]
        public string location { get; set; }
        [JsonProperty("Docket_No")]
        public string DocketNo { get; set; }
        [JsonProperty("Awb_Type")]
        public string AWBType { get; set; }
        /// <summary>
        /// The bag code travels in JSON under the key "Barcode", the same key the other scan models
        /// use.
        /// </summary>
        [JsonProperty("Barcode")]
        public string bagcode { get; set; }
        [JsonProperty("ScanDate")]
        public string strscandate { get; set; }
        [JsonProperty("ScanTime")]
        public string strscantime { get; set; }
        [JsonProperty("ScanPerson")]
        public string BagScanPerson { get; set; }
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
        [JsonProperty("PickupRefNo")]
        public string strPickupRefNo { get; set; }
        [JsonProperty("ApprovalStatus")]
        public string ApprovalStatus { get; set; }
    }
}
