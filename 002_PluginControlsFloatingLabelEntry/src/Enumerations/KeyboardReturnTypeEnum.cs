/*
 * Return-key kinds numbered 0 to 5; an unset field is 0, which means Go.
 */
namespace Plugin.Controls.FloatingLabelEntry.Enumerations
{
    public enum KeyboardReturnTypeEnum
    {
        Go = 0,
        Next = 1,
        Done = 2,
        Send = 3,
        Search = 4,
        Return = 5
    }
}
