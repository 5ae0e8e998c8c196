/*
 * Holds one vendor name string, initialised empty so Vendor never starts null.
 */
namespace Logistics.Model
{
    public class VendorMast
    {
        private string strvendor = "";

        public string Vendor
        {
            get
            {
                return strvendor;
            }
            set
            {
                strvendor = value;
            }
        }
    }
}
