/*
 * Holds a branch address as seven strings: three address lines, location, pin, phone and GST
 * number, each starting empty and stored without checks.
 */
namespace Logistics.Model
{
   public class BranchAddress
    {
        private string add1 = "";
        private string add2 = "";
        private string add3 = "";
        private string location = "";
        /// <summary>
        /// Pin and phone are kept as text, so leading zeros survive and nothing enforces a length
        /// or a digits-only format.
        /// </summary>
        private string pin = "";
        private string phone = "";
        /// <summary>
        /// The GST property reads and writes this field; like the others it accepts null, which
        /// then replaces the empty default.
        /// </summary>
        private string gst = "";

        /// <summary>
        /// Add1, Add2 and Add3 are separate lines with no ordering or joining logic here; combining
        /// them for display is up to the caller.
        /// </summary>
        public string Add1
        {
            get
            {
                return add1;
            }

            set
            {
                add1 = value;
            }
        }

        public string Add2
        {
            get
            {
                return add2;
            }

            set
            {
                add2 = value;
            }
        }

        public string Add3
        {
            get
            {
                return add3;
            }

            set
            {
                add3 = value;
            }
        }
        public string Location
        {
            get
            {
                return location;
            }

            set
            {
                location = value;
            }
        }
        public string Pin
        {
            get
            {
                return pin;
            }

            set
            {
                pin = value;
            }
        }
        public string Phone
        {
            get
            {
                return phone;
            }

            set
            {
                phone = value;
            }
        }
        public string GST
        {
            get
            {
                return gst;
            }

            set
            {
                gst = value;
            }
        }
    }
}
