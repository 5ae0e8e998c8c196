/*
 * Carries a destination manifest string and a status string, both starting empty and stored as
 * given; the manifest is text here, while GManifest keeps its manifest number as an int.
 */
namespace Logistics.Model
{
    public class PostAwb
    {
        private string strmanifest = "";
        private string strstatus = "";

        public string DestManifest
        {
            get
            {
                return strmanifest;
            }


            set
            {
                strmanifest = value;
            }
        }
        public string Status
        {
            get
            {
                return strstatus;
            }


            set
            {
              strstatus = value;
            }
        }
    }
}
