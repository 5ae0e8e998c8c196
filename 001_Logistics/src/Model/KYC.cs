/*
 * Links an AWB number and an image id to KYC images, held both as a string array and as an
 * ImageSource that a view can show.
 */
using Xamarin.Forms;

namespace Logistics.Model
{
   public class KYC
    {
        private string awbNo = "";
        /// <summary>
        /// Starts as an empty array, so KYCImage.Length is 0 before assignment, whereas the
        /// imagesrc auto-property starts null.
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

        public string[] KYCImage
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
        public ImageSource imagesrc { get; set; }

    }
}
