/*
 * Groups four string values (destination, product, consigner and location code) that are read and
 * written through plain properties, with the backing fields declared after the properties that use
 * them.
 */
namespace Logistics.Model
{
   public class BindingData
    {
        public string Getdestination

        {
            get
            {
                return strdestin;
            }
            set
            {
                strdestin = value;
            }
        }

        public string Getproduct
        {
            get
            {
                return strProduct;
            }
            set
            {
                strProduct = value;
            }
        }

        public string Consigner
        {
            get
            {
                return strconsigner;
            }

            set
            {
                strconsigner = value;
            }
        }
        public string Location_Code
        {
            get
            {
                return strlocation;
            }
            
            set
            {
                strlocation = value;
            }
        }

        /// <summary>
        /// Each backing field starts as an empty string, so an unpopulated instance reports "" for
        /// every property, not null.
        /// </summary>
        private string strdestin = "";
        private string strProduct = "";
        private string strconsigner = "";
        private string strlocation = "";
    }
}
