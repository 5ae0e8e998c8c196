using System.ComponentModel.DataAnnotations;
using System.Linq;
using SQLite;

namespace Logistics.Model
{
    /// <summary>
    /// Transport record row; a second Key attribute is not used here, SQLite PrimaryKey marks the
    /// key.
    /// </summary>
    public class Thc
    {

        /// <summary>
        /// Not auto-increment: callers must assign Id before insert.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public string HubCode { get; set; }  //Default dummyhub
        public string ParentCode { get; set; }//Static
        public string ConsignmentImage { get; set; }//ConsignmentImage
        /// <summary>
        /// The note says this id is system generated, but nothing in this class fills it in.
        /// </summary>
        public string OfflineID { get; set; }// System genereted
        public int BagCount { get; set; }//BagCount
        public int DocketType { get; set; }//--- AWbtype
        public string DocketNumber { get; set; }//--- AWBNo
        public string DestPincode { get; set; }//--- Destination
        public string DestLocation { get; set; }//THCDestination
        public string WayBillAwbNo { get; set; }//--- PARENT
        public string SystemClientId { get; set; }//--- from Login
        /// <summary>
        /// Create and update times are stored as text, so comparing or sorting them follows string
        /// order.
        /// </summary>
        public string CreateDate { get; set; }//--- CreateDate
        public string CreatedByUserName { get; set; }// Agent Id
        public string UpdateDate { get; set; }//---UpdateDate
        public string UpdatedByUserName { get; set; }//Static
        public string MTCCode { get; set; }// MTCCode
        public string Location { get; set; }//--- Location
        public string Origin { get; set; }//--- Origin
        public string CreatedBy { get; set; }//Static System Generated
        public string InductionStatus { get; set; }//Static System Generated
        public string TransportationMode { get; set; }//Can be static
        public string BarCode { get; set; }//BarCode
        public string Remark { get; set; } //Static : Remark
        public string ApprovalStatus { get; set; }//Static
        /// <summary>
        /// Holds the input mode, where the note lists Pieces or Parent as values.
        /// </summary>
        public string BGFType { get; set; }//Input Mode : Pieces :Parent
    }
}
