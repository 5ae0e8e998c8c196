/*
 * Describes an origin with a name, a code and an origin name, all strings that start empty.
 */
namespace Logistics.Model
{
   public class GetOrigin
    {
        public string Name
        {
            get
            {
                return strname;
            }


            set
            {
                strname = value;
            }
        }
        /// <summary>
        /// Origin_Code reads and writes strLocationcode; Name and Origin_Name are separate fields,
        /// so setting the code changes neither of them.
        /// </summary>
        public string Origin_Code
        {
            get
            {
                return strLocationcode;
            }


            set
            {
                strLocationcode = value;
            }
        }
        public string Origin_Name
        {
            get
            {
                return stroriginname;
            }


            set
            {
                stroriginname = value;
            }
        }

        private string strname = "";
        private string strLocationcode = "";
        private string stroriginname = "";
    }
}
