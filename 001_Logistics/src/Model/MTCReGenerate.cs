/*
 * Has the same fields and JSON keys as MTCPieces. sqlite-net names a table after its class by
 * default, though, so these rows sit in their own table and stay apart from MTCPieces rows.
 */
using SQLite;
using Newtonsoft.Json;

namespace Logistics.Model
{
   public class MTCReGenerate
    {
        /// <summary>
        /// Without AutoIncrement, two rows with the same Id, such as the default 0, break the
        /// primary key on insert.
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

        [JsonProperty("data_source_id")]
        public int sourceId { get; set; }

        [JsonProperty("data_source_code")]
        public string sourceCode { get; set; }


        [JsonProperty("ApprovalStatus")]
        public string ApprovalStatus { get; set; }

    }
}
