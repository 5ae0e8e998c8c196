/*
 * Holds one notice as a title, message and date, all strings that start empty; the date is text,
 * so sorting or comparing notices by it needs parsing first.
 */
namespace Logistics.Model
{
  public class NoticeData
    {
        private string _title = "";
        private string _message = "";
        private string _date = "";

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
            }
        }

        public string Date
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
    }
}
