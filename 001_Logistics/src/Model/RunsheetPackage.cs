/*
 * Combines per-AWB runsheet details (date, AWB, consignee, booking-from, destination, quantity,
 * weight, reason) with runsheet-level values (DRS number, delivery boy, vehicle, mobile, summed
 * quantity and weight, shipment count) in one object. Every value is stored as given, and no total
 * is computed from individual rows, so the code that fills these objects must keep the sums
 * consistent with the AWBs it lists.
 */
namespace Logistics.Model
{
    public class RunsheetPackage
    {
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
        public string AwbNo
        {
            get
            {
                return strawbno;
            }


            set
            {
                strawbno = value;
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
        /// Qty is an int, and ActualWt is a decimal defaulting to 0.0000m, so the weight formats as
        /// "0.0000" until set.
        /// </summary>
        public int Qty
        {
            get
            {
                return strqty;
            }


            set
            {
                strqty = value;
            }
        }
        public decimal ActualWt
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
        /// Reason is free text here; this class does not tie it to any ReasonMast entry.
        /// </summary>
        public string Reason
        {
            get
            {
                return strreason;
            }


            set
            {
                strreason = value;
            }
        }

        /// <summary>
        /// DRSNO defaults to 0, so an unset runsheet number cannot be told apart from a stored 0
        /// without other data.
        /// </summary>
        public int DRSNO
        {
            get
            {
                return drsno;
            }


            set
            {
                drsno = value;
            }
        }

        /// <summary>
        /// DeliveryBoy holds a string, not a DeliveryBoy object, so only the text the caller chose
        /// is kept.
        /// </summary>
        public string DeliveryBoy
        {
            get
            {
                return deliveryboy;
            }


            set
            {
                deliveryboy = value;
            }
        }
        public string VehicleNo
        {
            get
            {
                return vehicleno;
            }


            set
            {
                vehicleno = value;
            }
        }

        public string Mobile
        {
            get
            {
                return mobile;
            }


            set
            {
                mobile = value;
            }
        }
        /// <summary>
        /// SumQty, SumActualWt and Shipment are repeated on every instance, and nothing keeps them
        /// in step across instances that share a DRSNO.
        /// </summary>
        public int SumQty
        {
            get
            {
                return sumqty;
            }


            set
            {
                sumqty = value;
            }
        }
        public decimal SumActualWt
        {
            get
            {
                return sumactualwt;
            }


            set
            {
                sumactualwt = value;
            }
        }
        public int Shipment
        {
            get
            {
                return shipment;
            }


            set
            {
                shipment = value;
            }
        }

        private string strdrsdate = "";
        private string strawbno = "";
        private string strconsignee = "";
        private string strbookingfrom = "";
        private string strdestination = "";
        private int strqty = 0;
        private decimal stractualwt = 0.0000m;
        private string strreason = "";
        private int drsno = 0;
        private string deliveryboy = "";
        private string vehicleno = "";
        private string mobile = "";
       
        /// <summary>
        /// The summary fields start at 0 and 0.0000m, so an unfilled summary reads as zero rather
        /// than missing.
        /// </summary>
        private int sumqty = 0;
        private decimal sumactualwt = 0.0000m;
        private int shipment = 0;

    }
}
