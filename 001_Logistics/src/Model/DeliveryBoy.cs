/*
 * Describes a delivery staff member by integer employee code, name, mobile number and password,
 * all held as plain settable values.
 */
namespace Logistics.Model
{
  public class DeliveryBoy
    {
        public int EmployeeCode
        {
            get
            {
                return employeecode;
            }

            set
            {
                employeecode = value;
            }
        }

        /// <summary>
        /// The employee code defaults to 0 and the strings to empty, so a new instance carries no
        /// identity until each property is set; these fields sit between the properties that use
        /// them.
        /// </summary>
        private int employeecode=0;
        private string name = "";
        private string mobile = "";
        private string password = "";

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
        public string Mobile
        {
            get
            {
                return mobile;
            }

            set
            {
                mobile = value;
            }
        }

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
