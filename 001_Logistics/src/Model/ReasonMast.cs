/*
 * Wraps one reason string that starts empty and is stored as given, null included.
 */
namespace Logistics.Model
{
   public class ReasonMast
    {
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

        private string strreason = "";
    }
}
