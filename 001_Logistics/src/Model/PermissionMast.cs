/*
 * Holds one integer per app feature: Booking, Manifest, Runsheet, Inscan, PODUpdate, Report,
 * Expence and three to-POD combinations. All start at 0. The values are plain ints rather than
 * booleans, so any integer is stored unchanged, and what each value means is left to the code that
 * reads them.
 */
namespace Logistics.Model
{
   public class PermissionMast
    {
        /// <summary>
        /// Every value defaults to 0, so a new instance reports 0 for all ten until it is
        /// populated.
        /// </summary>
        private int booking = 0;
        private int manifest = 0;
        private int drs = 0;
        private int inscan = 0;
        private int pod = 0;
        private int report = 0;
        private int expence = 0;
        private int bookingtopod = 0;
        private int manifesttopod = 0;
        private int inscantopod = 0;

        public int Booking
        {
            get
            {
                return booking;
            }

            set
            {
                booking = value;
            }
        }

        public int Manifest
        {
            get
            {
                return manifest;
            }

            set
            {
                manifest = value;
            }
        }

        /// <summary>
        /// Runsheet reads and writes the drs field, and PODUpdate below uses pod, so for these two
        /// the property and field names differ.
        /// </summary>
        public int Runsheet
        {
            get
            {
                return drs;
            }

            set
            {
                drs = value;
            }
        }

        public int Inscan
        {
            get
            {
                return inscan;
            }

            set
            {
                inscan = value;
            }
        }

        public int PODUpdate
        {
            get
            {
                return pod;
            }

            set
            {
                pod = value;
            }
        }

        public int Report
        {
            get
            {
                return report;
            }

            set
            {
                report = value;
            }
        }

        public int Expence
        {
            get
            {
                return expence;
            }

            set
            {
                expence = value;
            }
        }

        /// <summary>
        /// BookingToPod, ManifestToPod and InscanToPod are independent of Booking, Manifest, Inscan
        /// and PODUpdate; setting one never changes another.
        /// </summary>
        public int BookingToPod
        {
            get
            {
                return bookingtopod;
            }

            set
            {
                bookingtopod = value;
            }
        }

        public int ManifestToPod
        {
            get
            {
                return manifesttopod;
            }

            set
            {
                manifesttopod = value;
            }
        }

        public int InscanToPod
        {
            get
            {
                return inscantopod;
            }

            set
            {
                inscantopod = value;
            }
        }
    }
}
