/*
 * Holds per-session strings: a URL, company code, origin code and name, user name, name, MPIN and
 * logo. Each is stored as given, with no validation and no persistence of its own.
 */
namespace Logistics.Model
{
    public class SessionData
    {
        /// <summary>
        /// URL is kept as plain text; nothing here checks that it is a well-formed absolute URI
        /// before callers use it.
        /// </summary>
        public string URL
        {
            get
            {
                return url;
            }

            set
            {
                url = value;
            }
        }

        public string CompanyCode
        {
            get
            {
                return companycode;
            }

            set
            {
                companycode = value;
            }
        }

        /// <summary>
        /// Origin and OriginName are stored separately, so changing one leaves the other unchanged.
        /// </summary>
        public string Origin
        {
            get
            {
                return origin;
            }

            set
            {
                origin = value;
            }
        }

        public string OriginName
        {
            get
            {
                return originname;
            }

            set
            {
                originname = value;
            }
        }

        public string UserName
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string MPIN
        {
            get
            {
                return mpin;
            }

            set
            {
                mpin = value;
            }
        }
        /// <summary>
        /// Logo is a string, so how it refers to or encodes an image is up to the code that sets
        /// it.
        /// </summary>
        public string Logo
        {
            get
            {
                return logo;
            }

            set
            {
                logo = value;
            }
        }



        /// <summary>
        /// All fields start as empty strings, so an unset session reports "" for every property
        /// rather than null.
        /// </summary>
        private string url = "";
        private string companycode = "";
        private string origin = "";
        private string originname = "";
        private string username = "";
        private string name = "";
        private string mpin = "";
        private string logo = "";
    }
}
