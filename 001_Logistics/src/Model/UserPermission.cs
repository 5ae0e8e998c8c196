/*
 * Holds one user's access levels for booking, manifest, DRS, POD update, inscan and report as
 * integers, plus an error message string. Every value is a plain get/set field; the integers start
 * at 0 and Error starts empty, and nothing here limits which integers are allowed or what they
 * mean.
 */
namespace Logistics.Model
{
    public class UserPermission
    {
        /// <summary>
        /// Booking reads and writes this cashbooking field; the property and field names differ.
        /// </summary>
        private int cashbooking = 0;
        private int manifest = 0;
        private int drs = 0;
        private int podupdate = 0;
        private int report = 0;
        private int inscan = 0;
        /// <summary>
        /// Defaults to an empty string rather than null, so Error can be read without a null check
        /// on a fresh instance.
        /// </summary>
        private string error = "";

        public int Booking
        {
            get
            {
                return cashbooking;
            }
            set
            {
                cashbooking = value;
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

        public int DRS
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

        public int PodUpdate
        {
            get
            {
                return podupdate;
            }
            set
            {
                podupdate = value;
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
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

    }
}
