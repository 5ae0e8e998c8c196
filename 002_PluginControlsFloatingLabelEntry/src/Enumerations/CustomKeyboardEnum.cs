/*
 * Lists keyboard and picker kinds with explicit values from 0 to 16, so casts and stored numbers
 * keep their meaning when members are reordered.
 */
namespace Plugin.Controls.FloatingLabelEntry.Enumerations
{
    public enum CustomKeyboardEnum
    {
        Text = 0,
        Plain = 1,
        Chat = 2,
        Email = 3,
        Numeric = 4,
        Phone = 5,
        Url = 6,
        EmailAndNumeric = 7,
        DatePicker = 8,
        DatePicker2 = 9,
        TimePicker = 10,
        TimePicker2 = 11,
        DateTimePicker = 12,
        DateTimePicker2 = 13,
        None = 14,
        Test = 15,
        VisiblePassword = 16,
    }
}
