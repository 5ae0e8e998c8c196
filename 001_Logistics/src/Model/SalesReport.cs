/*
 * Holds one sales report row for a single AWB: booking date, consignee, consignor, destination,
 * quantity, mode, actual and volumetric weight, amount and a client string. Values are stored as
 * supplied, with dates as text and weights and amount as decimals that callers can total directly.
 */
namespace Logistics.Model
{
    public class SalesReport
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
                return strBookDate;
            }


            set
            {
                strBookDate = value;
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
        /// Consignor reads and writes strCustomer, so the consignor value lives in a field named
        /// for a customer.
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
        /// <summary>
        /// Volwt and ActualWt are separate inputs; no chargeable weight is derived from them here.
        /// </summary>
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
        /// <summary>
        /// Clints is backed by client and is independent of Consignor and Consignee.
        /// </summary>
        public string Clints
        {
            get
            {
                return client;
            }


            set
            {
                client = value;
            }
        }

        private string strAWBNumber = "";
        private string strBookDate = "";
        private string strConsignee = "";
        private string strCustomer = "";
        private string strDestination = "";
        /// <summary>
        /// strQty holds an int and starts at 0.
        /// </summary>
        private int strQty = 0;
        private string mode = "";
        /// <summary>
        /// The 0.000m defaults give weights and amount a scale of three, so unset values print as
        /// "0.000", and adding 1.5m to such a default yields 1.500.
        /// </summary>
        private decimal actualwt = 0.000m;
        private decimal volwt = 0.000m;
        private decimal amt = 0.000m;
        private string client = "";
    }
}
