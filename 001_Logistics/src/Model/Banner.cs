/*
 * Carries three independent banner strings, each defaulting to empty so readers get "" rather than
 * null until a value is set; the setters store whatever they are given, null included.
 */
namespace Logistics.Model
{
   public class Banner
    {
        private string banner1 = "";
        private string banner2 = "";
        private string banner3 = "";

        public string Banner1
        {
            get
            {
                return banner1;
            }

            set
            {
                banner1 = value;
            }
        }

        public string Banner2
        {
            get
            {
                return banner2;
            }

            set
            {
                banner2 = value;
            }
        }
        public string Banner3
        {
            get
            {
                return banner3;
            }

            set
            {
                banner3 = value;
            }
        }
    }
}
