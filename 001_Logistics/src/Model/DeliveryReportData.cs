/*
 * Holds one delivery report row for a single AWB: booking, runsheet and delivery dates, consignee,
 * consignor, destination, quantity, mode, weights, amount, receiver name, remark, status, and sign
 * and stamp strings. All dates are strings, so their format is whatever the source supplied, and
 * nothing here parses or orders them. Numeric values are typed, which lets callers sum Qty,
 * ActualWt, Volwt and Amount without conversion.
 */
namespace Logistics.Model
{
    public class DeliveryReportData
    {
        public string AWBNumber
        {
            get
            {
                return strAWBNumber;
            }


            set
            {
                strAWBNumber = value;
            }
        }
        public string BookDate
        {
            get
            {
                return bookdate;
            }


            set
            {
                bookdate = value;
            }
        }
        /// <summary>
        /// DRSDate and DelvDate are independent strings; nothing checks that the delivery date
        /// follows the runsheet date or the booking date.
        /// </summary>
        public string DRSDate
        {
            get
            {
                return strdrsdate;
            }


            set
            {
                strdrsdate = value;
            }
        }
        public string DelvDate
        {
            get
            {
                return strdelvdate;
            }


            set
            {
                strdelvdate = value;
            }
        }

        public string Consignee
        {
            get
            {
                return strConsignee;
            }


            set
            {
                strConsignee = value;
            }
        }
        /// <summary>
        /// Consignor is backed by strCustomer, so searching for a field named after the property
        /// will not find it.
        /// </summary>
        public string Consignor
        {
            get
            {
                return strCustomer;
            }


            set
            {
                strCustomer = value;
            }
        }
        public string Destination
        {
            get
            {
                return strDestination;
            }


            set
            {
                strDestination = value;
            }
        }
        /// <summary>
        /// Qty is an int defaulting to 0, so fractional quantities cannot be stored here.
        /// </summary>
        public int Qty
        {
            get
            {
                return strQty;
            }


            set
            {
                strQty = value;
            }
        }
        public string Mode
        {
            get
            {
                return mode;
            }


            set
            {
                mode = value;
            }
        }
        /// <summary>
        /// The weight and amount defaults are written as 0.000m, and decimal keeps that scale, so
        /// an unset value formats as "0.000" rather than "0".
        /// </summary>
        public decimal ActualWt
        {
            get
            {
                return actualwt;
            }


            set
            {
                actualwt = value;
            }
        }
        public decimal Volwt
        {
            get
            {
                return volwt;
            }


            set
            {
                volwt = value;
            }
        }
        public decimal Amount
        {
            get
            {
                return amt;
            }


            set
            {
                amt = value;
            }
        }
        public string RecvName
        {
            get
            {
                return recvname;
            }


            set
            {
                recvname = value;
            }
        }
        public string Remark
        {
            get
            {
                return remark;
            }


            set
            {
                remark = value;
            }
        }
        public string Status
        {
            get
            {
                return status;
            }


            set
            {
                status = value;
            }
        }
        /// <summary>
        /// Sign and Stamp are stored unchanged with no format enforced; what they contain is
        /// decided by the code that fills them.
        /// </summary>
        public string Sign
        {
            get
            {
                return sign;
            }


            set
            {
                sign = value;
            }
        }
        public string Stamp
        {
            get
            {
                return stamp;
            }


            set
            {
                stamp = value;
            }
        }


        /// <summary>
        /// Every string field starts empty and every number at zero, so a fresh row reads as blanks
        /// and zeros rather than nulls.
        /// </summary>
        private string strAWBNumber = "";
        private string strdelvdate = "";
        private string strdrsdate = "";
        private string strConsignee = "";
        private string strCustomer = "";
        private string strDestination = "";
        private int strQty = 0;
        private string mode = "";
        private decimal actualwt = 0.000m;
        private decimal volwt = 0.000m;
        private decimal amt = 0.000m;
        private string recvname = "";
        private string remark = "";
        private string status = "";
        private string sign = "";
        private string stamp = "";
        private string bookdate = "";
    }
}
