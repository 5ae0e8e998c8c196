/*
 * Holds payment details as auto-properties that start null, not empty, and keeps every amount and
 * the GST as strings, so any arithmetic needs parsing first.
 */
namespace Logistics.Model
{
  public  class PopupData
    {
        public string PymntDate { get; set; }
        public string PymntMode { get; set; }
        public string FrightAmt { get; set; }
        public string TotalAmt { get; set; }
        public string RecvdAmt { get; set; }
        public string Outstanding { get; set; }
        public string Remark { get; set; }
        public string GSTAmt { get; set; }
        public string GST { get; set; }

    }
}
