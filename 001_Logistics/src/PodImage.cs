/*
 * Holds three pairs of strings, each pairing a number with an image value, plus one lone string
 * exposed as RTO. Each property reads and writes only its own backing field, with no checks.
 * Nothing ties one pair to another, so callers must keep each number matched with its image
 * themselves.
 */
namespace Logistics
{
    internal class PodImage
    {
        public PodImage()
        {
        }

        /// <summary>
        /// Every field starts as an empty string rather than null, so a property never set reads
        /// back as empty, though a setter given null stores null.
        /// </summary>
        string strAWBNumber = "";
        string strImage = "";
        /// <summary>
        /// Fields ending in 1 back the Invoice pair and fields ending in 2 back the KYC pair.
        /// </summary>
        string strAWBNumber1 = "";
        string strImage1 = "";
        string strAWBNumber2 = "";
        string strImage2 = "";
        string strrto = "";
        public string awbno
        {
            get
            {
                return strAWBNumber;
            }
            set
            {
                this.strAWBNumber = value;
            }
        }
        public string podIMage
        {
            get
            {
                return strImage;
            }
            set
            {
                this.strImage = value;
            }
        }

        public string Awbnoinvoice
        {
            get
            {
                return strAWBNumber1;
            }
            set
            {
                this.strAWBNumber1 = value;
            }
        }
        public string podIMageInvoice
        {
            get
            {
                return strImage1;
            }
            set
            {
                this.strImage1 = value;
            }
        }


        public string AwbnoKYC
        {
            get
            {
                return strAWBNumber2;
            }
            set
            {
                this.strAWBNumber2 = value;
            }
        }
        public string podIMageKYC
        {
            get
            {
                return strImage2;
            }
            set
            {
                this.strImage2 = value;
            }
        }

        /// <summary>
        /// RTO has no matching image field and is stored unchanged like the rest.
        /// </summary>
        public string RTO
        {
            get
            {
                return strrto;
            }
            set
            {
                this.strrto = value;
            }
        }

    }
}
