/*
 * Holds a location code and name and exposes Data, a read-only label that combines them.
 */
namespace Logistics.Model
{
   public class LocationMast
    {
        public string Location_Code
        {
            get
            {
                return strlocationcode;
            }


            set
            {
                strlocationcode = value;
            }
        }
        public string Location_Name
        {
            get
            {
                return strlocation_Name;
            }


            set
            {
                strlocation_Name = value;
            }
        }
        public string Data
        {
            get
            {
              // Recomputed on each read: code "A1" with name "North" yields "A1-North", both empty
              // yields "-", and a null part is treated as empty.
              return   Location_Code + "-" + Location_Name;   

            }


        }

        private string strlocationcode = "";
        private string strlocation_Name = "";
    }
}
