using SQLite;

namespace Logistics.Model
{
   /// <summary>
   /// Pickup booking row; the trailing notes map each field to a form field of the booking screen.
   /// </summary>
   public class PickupDetails
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string PkupRefNo { get; set; }// New from book pickup  
        public string Location { get; set; }//Client id
        public string ClientName { get; set; }// basic 1 -  p_sdom:
        public string Stype { get; set; }// basic 1 -  p_sdom:
        public string CName { get; set; }//basic 1-  p_scmpname:
        public string CAdd { get; set; }//basic 1 -    p_sadd1:
        public string CPincode { get; set; }//basic 1 -    p_spincode:
        public string CState { get; set; }//basic 1 -  p_sstate:
        public string CCountry { get; set; }//basic 1 -  p_scountry:k
        public string CContacyPerson { get; set; }//basic 1-    p_scontactperson:
        public string CPhone { get; set; }//basic 1 -    p_sphone:
        public string CMobileNo { get; set; }//basic -    p_smobile:
        public string CEmailid { get; set; }//basic -    p_semail:
        public string RName { get; set; }//basic -  p_rcmpname:
        public string RAdd { get; set; }//basic 1 -    p_radd1:
        public string RPincode { get; set; }//basic 1 -    p_rpincode:
        public string RState { get; set; }//basic 1 -  p_rstate:
        public string RCountry { get; set; }//    p_rcountry
        public string RContacyPerson { get; set; }//basic 1-    p_rcontactperson:
        public string RPhone { get; set; }//basic 1 -    p_rphone:
        public string RMobileNo { get; set; }//basic -    p_rmobile:
        public string REmailid { get; set; }//basic -    p_remail:
        public string PackType { get; set; }//Default P  - in code
        public string PackingType { get; set; }//basic 1 -p_spkgtype:
        /// <summary>
        /// Counts are int and weights are decimal, so chargeable weight is stored in whole units
        /// only.
        /// </summary>
        public int PackageCount { get; set; }//basic -  p_pkgcount:
        public decimal ActualWt { get; set; }//basic -    p_actualwt:
        public decimal VolWt { get; set; }//basic -  p_volwt:
        /// <summary>
        /// Any fraction in chargeable weight is lost here, while ActualWt and VolWt keep theirs.
        /// </summary>
        public int Chargeableweight { get; set; }//basic -    p_chargeableweight
        public string ConsType { get; set; }//CONTYPE is userwise
        public int Parcel { get; set; }//basic 1 -    p_parcel:
        public decimal Doc { get; set; }// since its a doc enter 0
        public decimal Psp { get; set; }// default If insurnace doc wt is > 50g then psp =1
        public string Insured { get; set; }// default insured = 2
        public decimal CashOnDelivery { get; set; }// Default
        public string CashCollected { get; set; }// Default
        public decimal CashCollAmount { get; set; }// Default
        public string PrimaryProduct { get; set; }// Basic to be fetched p_sproduct:
        public string SpecialProduct { get; set; }//Basic =1?####
        /// <summary>
        /// Date and times are kept as plain strings in the format the booking screen gives, never
        /// parsed, so sorting them compares text.
        /// </summary>
        public string PickupDate { get; set; }//strscandate: "11/07/2018", = book pickup date
        public string ReadyTime { get; set; }//Basic strscantime: "14:22:45", = Book pickup time
        public string CloseTime { get; set; }//Basic = Book pickup close time
        public string Remark { get; set; }//Remark
        public string CreatedBy { get; set; }//AgentId
        /// <summary>
        /// Only the codes 0, 2 and 3 are listed for this field; it is stored as text, not as a
        /// number.
        /// </summary>
        public string GeographyType { get; set; }//InputType 3 -              0-Zone Based | 2-Pickpoint Based | 3- Pincode Based
        public string CallerName { get; set; }//callername
        public string MobileNumber { get; set; }//Mobilenumber
        public int ApplyLogic { get; set; }//n/a
        /// <summary>
        /// Purchase order id kept as decimal, so a value too large for int still fits.
        /// </summary>
        public decimal ProId { get; set; }//Purchaseorder= from webapps
        public string Bcompflag { get; set; }//Basic for purchase order
        public string ltlbook { get; set; }//Static
        public string invoiceNo { get; set; }//InvoiceNo To be added in PackData
        public string OrderNo { get; set; }//Basic for purchase order= from webapps
        public string SalesPerson { get; set; }//Basic 2 -    p_searchkey:
        public string BusinessVertical { get; set; }//Basic -    p_businessvertical:
        public string Branch { get; set; }//Static
    }
}
