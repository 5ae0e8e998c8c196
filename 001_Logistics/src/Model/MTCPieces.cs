/*
 * Scan record that carries an MTCCode, stored in SQLite keyed by Id and exchanged as JSON under
 * the JsonProperty names. Its JSON keys match MTCReGenerate one for one, so the same payload
 * deserializes into either type.
 */
using SQLite;
using Newtonsoft.Json;


namespace Logistics.Model
{
    public class MTCPieces
    {
        /// <summary>
        /// No AutoIncrement is set, so each row needs a distinct Id before insert.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        [JsonProperty("MTCCode")]
        public string MTCCode { get; set; }
        [JsonProperty("Location")]
        public string Location { get; set; }
        [JsonProperty("Docket_No")]
        public string Docket_No { get; set; }
        [JsonProperty("Awb_Type")]
        public string AWBType { get; set; }
        [JsonProperty("Barcode")]
        public string Barcode { get; set; }
        [JsonProperty("ScanDate")]
        public string strscandate { get; set; }
        [JsonProperty("ScanTime")]
        public string strscantime { get; set; }
        [JsonProperty("ScanPerson")]
        public string ScanPerson { get; set; }
        [JsonProperty("ReasonCode")]
        public string ReasonCode { get; set; }
        [JsonProperty("ClientId")]
        public string ClientId { get; set; }
        [JsonProperty("data_source")]
        public string source { get; set; }
        /// <summary>
        /// Apart from Id this is the only numeric field: a missing key leaves 0, while a null or
        /// non-numeric value makes Newtonsoft fail the whole deserialization.
        /// </summary>
        [JsonProperty("data_source_id")]
        public int sourceId { get; set; }
        [JsonProperty("data_source_code")]
        public string sourceCode { get; set; }
        [JsonProperty("ApprovalStatus")]
        public string ApprovalStatus { get; set; }
    }
}
