/*
 * Wraps a single location string, stored in strBranch and empty until set.
 */
namespace Logistics.Model
{
 public class Branch
 {
        public string Location
        {
            get
            {
                return strBranch;
            }

            set
            {
                strBranch = value;
            }
        }

        private string strBranch = "";
    }
}
