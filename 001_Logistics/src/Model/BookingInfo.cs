/*
 * Internal result holder for a booking: a message, an error flag that starts false and an AWB
 * number, visible only inside this assembly.
 */
namespace Logistics.Model
{
    internal class BookingInfo
    {
        private string strmessage = "";
        private bool strhaserror = false;
        private string strAwbno = "";
        public string Message { get { return strmessage; } set { strmessage = value; } }
        public bool HasError { get { return strhaserror; } set { strhaserror = value; } }
        public string AwbNo { get { return strAwbno; } set { strAwbno = value; } }
    }
}
