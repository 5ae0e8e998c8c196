/*
 * Holds a mobile number and password whose DataAnnotations rules take effect only when a validator
 * such as Validator.TryValidateObject runs; the setters store any value they are given.
 */
using System.ComponentModel.DataAnnotations;

namespace Logistics.Model
{
    public class Annotation
    {
        private string _mobileno = "";
        private string password = "";

        /// <summary>
        /// AllowEmptyStrings false rejects null, empty and whitespace-only text, and StringLength
        /// allows at most 10 characters with no minimum.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Enter 10 Digit Mobile Number")]
        [StringLength(10,ErrorMessage ="Length crossed")]
        public string MobileNo
        {
            get
            {
                return _mobileno;
            }

            set
            {
                _mobileno = value;
            }

        }
        [Required(AllowEmptyStrings = false, ErrorMessage = "Required Password")]
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }
    }
}
