/*
 * Links an AWB number and an image id to invoice images, held both as a string array and as a
 * Xamarin.Forms ImageSource for display.
 */
using Xamarin.Forms;

namespace Logistics.Model
{
    public class Invoice
    {
        private string awbNo = "";
        /// <summary>
        /// The array starts empty rather than null, so Length is 0 and loops run zero times until
        /// images are set; invoiceImg has no initializer and starts null.
        /// </summary>
        private string[] image = new string[0];
        private string imageID = "";

        public string AwbNo
        {
            get
            {
                return awbNo;
            }

            set
            {
                awbNo = value;
            }
        }
        public string ImageID
        {
            get
            {
                return imageID;
            }

            set
            {
                imageID = value;
            }
        }
        public string[] InvoiceImage
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }
        public ImageSource invoiceImg { get; set; }
    }
}
