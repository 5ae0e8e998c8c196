/*
 * Carries one shipment search result: AWB number, booking date, consignee, mode, destination,
 * quantity and actual weight, each stored as given.
 */
namespace Logistics.Model
{
    public class SearchShipment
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
        /// <summary>
        /// BookDate is a string, so no date parsing happens and its format matches the source.
        /// </summary>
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

        public string Mode
        {
            get
            {
                return strmode;
            }


            set
            {
                strmode = value;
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
        /// <summary>
        /// Qty is an int starting at 0, and AtualWt is a decimal starting at 0.0000m, so an unset
        /// weight prints as "0.0000".
        /// </summary>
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
        /// String fields start empty, so a result with no data reads as blanks rather than null;
        /// unlike several sibling models, this one has no consignor field.
        /// </summary>
        private string strAwbNo = "";
        private string strbookdate = "";
        private string strconsignee = "";
        private string strmode = "";
        private string strdestination = "";
        private int quantity = 0;
        private decimal stractualwt = 0.0000m;
    }
}
