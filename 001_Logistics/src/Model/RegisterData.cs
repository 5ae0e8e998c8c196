/*
 * Company and the public field Compnyname share one value, so writing either changes what the
 * other returns.
 */
namespace Logistics.Model
{
   public class RegisterData
    {
        public string Compnyname = "";

        public string Company
        {
            get
            {
                return Compnyname;
            }

            set
            {
                Compnyname = value;
            }
        }
    }
}
