/*
 * Extends the Xamarin.Forms Entry control with booking values: AWB number, date, consignor,
 * consignee, mode, destination, pin code and two weights, each kept in a private field. These are
 * plain CLR properties, not bindable properties, so setting one raises no change notification and
 * none can be the target of a binding. The DataAnnotations rules on them apply only when a
 * validator runs over the object; the setters themselves accept anything, null included.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Xamarin.Forms;

namespace Logistics.Model
{
    public class Annotion : Entry
    {
        private string _AwbNo = "";
        private string _date = "";
        private string _Consignor = "";
        private string _Consignee = "";
        private string _mode = "";
        private string _dest = "";
        private string _pincode = "";
        /// <summary>
        /// The 0.0m literal carries one decimal place, and decimal keeps that scale, so an unset
        /// ActualWt or ChargedWt prints as "0.0" rather than "0".
        /// </summary>
        private decimal _actualwt = 0.0m;
        private decimal _chargewt = 0.0m;




        /// <summary>
        /// When validated, AwbNo must be non-null and not empty or whitespace; it has no length
        /// limit.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Enter AWB Number")]
        [DisplayName("Enter AWB Number")]
        public string AwbNo
        {
            get
            {
                return _AwbNo;
            }

            set
            {
                _AwbNo = value;
            }

        }
        public string BookDate
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }
        /// <summary>
        /// StringLength(5) caps Consignor at five characters with no minimum, so an empty or null
        /// value passes; Consignee below has the same cap with its own message.
        /// </summary>
        [StringLength(5, ErrorMessage = "Length crossed")]
        public string Consignor
        {
            get
            {
                return _Consignor;
            }
            set
            {
                _Consignor = value;
            }
        }
        [StringLength(5, ErrorMessage = "Length crossed consignee")]
        public string Consignee
        {
            get
            {
                return _Consignee;
            }
            set
            {
                _Consignee = value;
            }
        }
        public string Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }
        public string Dest
        {
            get
            {
                return _dest;
            }
            set
            {
                _dest = value;
            }
        }
        public string PinCode
        {
            get
            {
                return _pincode;
            }
            set
            {
                _pincode = value;
            }
        }
        public decimal ActualWt
        {
            get
            {
                return _actualwt;
            }
            set
            {
                _actualwt = value;
            }
        }
        public decimal ChargedWt
        {
            get
            {
                return _chargewt;
            }
            set
            {
                _chargewt = value;
            }
        }

    }
}
