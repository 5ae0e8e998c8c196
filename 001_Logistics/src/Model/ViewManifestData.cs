/*
 * Holds one manifest's summary: its number, date, mode, destination, vehicle and remark, plus a
 * shipment count, total quantity and total actual weight. Each property is a plain get/set over a
 * field with a non-null default, and no totals are computed here; callers supply them already
 * summed.
 */
namespace Logistics.Model
{
    public class ViewManifestData
    {
        private string strremark = "";
        /// <summary>
        /// Despite the str prefix, this field, strMQty and strManifestno are ints; callers assign
        /// numbers, not text.
        /// </summary>
        private int strshipment = 0;
        private string vehicle = "";
        /// <summary>
        /// decimal keeps the weight total exact in base ten, with no binary rounding of values such
        /// as 0.1.
        /// </summary>
        private decimal strMActualWt = 0;
        private int strMQty = 0;
        private int strManifestno = 0;
        /// <summary>
        /// The manifest date is kept as text in whatever format it is assigned; no parsing or
        /// validation happens here.
        /// </summary>
        private string strManifestdt = "";
        private string strmode = "";
        private string strdest = "";

        public string ManifestDate
        {
            get
            {
                return strManifestdt;
            }
            set
            {
                strManifestdt = value;
            }
        }

        public string Remark
        {
            get
            {
                return strremark;
            }
            set
            {
                strremark = value;
            }
        }

        public int ManifestNo
        {
            get
            {
                return strManifestno;
            }
            set
            {
                strManifestno = value;
            }
        }
        public int Shipment
        {
            get
            {
                return strshipment;
            }
            set
            {
                strshipment = value;
            }
        }
        public int SumQty
        {
            get
            {
                return strMQty;
            }
            set
            {
                strMQty = value;
            }
        }

        /// <summary>
        /// Spelled SumAtualWt; renaming it changes the public member name every caller uses.
        /// </summary>
        public decimal SumAtualWt
        {
            get
            {
                return strMActualWt;
            }
            set
            {
                strMActualWt = value;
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
                return strdest;
            }
            set
            {
                strdest = value;
            }
        }

        public string Vehicle
        {
            get
            {
                return vehicle;
            }
            set
            {
                vehicle = value;
            }
        }
    }
}
