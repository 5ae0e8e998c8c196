/*
 * Describes one pending-manifest row for a single AWB: booking date, consignor, consignee, mode,
 * booking-from location, destination, quantity and actual weight, each stored as given, with no
 * validation or derived values.
 */
namespace Logistics.Model
{
  public class PendingManifestData  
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
        /// BookDate is text, so its format comes from the source, and ordering by it as a string
        /// may not match calendar order.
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
        public string BookingFrom
        {
            get
            {
                return strbookingfrom;
            }


            set
            {
                strbookingfrom = value;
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
        /// Qty is an int defaulting to 0 while AtualWt is a decimal, so weights keep fractions but
        /// quantities cannot.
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
        /// All strings start empty, so reading any string property of a new row returns "" until a
        /// caller assigns something else, null included.
        /// </summary>
        private string strAwbNo = "";
        private string strbookdate = "";
        private string strConsignor = "";
        private string strconsignee = "";
        private string strmode = "";
        private string strbookingfrom = "";
        private string strdestination = "";
        private int quantity = 0;
        /// <summary>
        /// The 0.0000m literal gives the default weight a scale of four, so it formats as "0.0000"
        /// until set.
        /// </summary>
        private decimal stractualwt = 0.0000m;
    }
}
