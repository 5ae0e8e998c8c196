/*
 * Pairs an AWB number with a POD image string and an integer exposed as GetAwbNumber.
 */
namespace Logistics.Model
{
   public class BookingPOD
    {
        public string Awbno
        {
            get
            {
                return strAWBNumber;
            }


            set
            {
                strAWBNumber = value;
            }
        }

        public string PodIMage
        {
            get
            {
                return strImage;
            }


            set
            {
                strImage = value;
            }
        }

        public int GetAwbNumber
        {
            get
            {
                return strAutoNumber;
            }


            set
            {
                strAutoNumber = value;
            }
        }
        private string strAWBNumber = "";
        private string strImage = "";
        /// <summary>
        /// GetAwbNumber is backed by this int, which stays 0 until set, unlike the two string
        /// fields that start empty.
        /// </summary>
        private int strAutoNumber = 0;

    }
}
