/*
 * Represents one AWB in an inscan list with booking date, parties, destination code and name,
 * quantity and actual weight, plus a read-only DataMem label built from the AWB number and the
 * destination code.
 */
namespace Logistics.Model
{
   public class InscanAwb
    {
        public string AwbNo
        {
            get
            {
                return strAwbNo;
            }


            set
            {
                strAwbNo = value;
            }
        }
        public string BookDate
        {
            get
            {
                return strbookdate;
            }


            set
            {
                strbookdate = value;
            }
        }
        public string Consignor
        {
            get
            {
                return strConsignor;
            }


            set
            {
                strConsignor = value;
            }
        }
        public string Consignee
        {
            get
            {
                return strconsignee;
            }


            set
            {
                strconsignee = value;
            }
        }
        /// <summary>
        /// Destination_Code and Destination are stored separately, and only the code feeds DataMem.
        /// </summary>
        public string Destination_Code
        {
            get
            {
                return strdest_Code;
            }


            set
            {
                strdest_Code = value;
            }
        }
        public string Destination
        {
            get
            {
                return strdestination;
            }


            set
            {
                strdestination = value;
            }
        }
        public int Qty
        {
            get
            {
                return quantity;
            }


            set
            {
                quantity = value;
            }
        }
        /// <summary>
        /// AtualWt defaults to 0.0000m, so an unset weight formats with four decimal places as
        /// "0.0000".
        /// </summary>
        public decimal AtualWt
        {
            get
            {
                return stractualwt;
            }


            set
            {
                stractualwt = value;
            }
        }

        /// <summary>
        /// DataMem has no setter and is recomputed on every read from the current AwbNo and
        /// Destination_Code, joined by a hyphen.
        /// </summary>
        public string DataMem
        {
            get
            {
            // With AwbNo "A100" and Destination_Code "D2" this gives "A100-D2"; with both unset it
            // gives "-", and string concatenation treats a null part as empty.
            return AwbNo+"-" + Destination_Code;
            }
        }

        private string strAwbNo = "";
        private string strbookdate = "";
        private string strConsignor = "";
        private string strconsignee = "";
        private string strdestination = "";
        private int quantity = 0;
        private decimal stractualwt = 0.0000m;
        private string strdest_Code = "";
        private string data = "";
    }
}
