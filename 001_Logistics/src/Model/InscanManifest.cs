/*
 * Summarises one manifest for inscan: its date, remark and number as strings, plus the shipment
 * count, total quantity and total actual weight.
 */
namespace Logistics.Model
{
  public class InscanManifest
    {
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

        /// <summary>
        /// ManifestNo is a string here, so comparing it with an integer manifest number such as
        /// GManifest.ManifestNo needs a conversion.
        /// </summary>
        public string ManifestNo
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
        /// <summary>
        /// SumQty, SumAtualWt and Shipment are stored as given; nothing here adds them up from
        /// individual AWBs, so the caller must keep them consistent.
        /// </summary>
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
        private string strremark = "";
        private int strshipment = 0;
        /// <summary>
        /// 0.000m keeps three decimal places, so an unset total weight formats as "0.000".
        /// </summary>
        private decimal strMActualWt =0.000m;
        private int strMQty = 0;
        private string strManifestno = "";
        private string strManifestdt = "";
    }
}
