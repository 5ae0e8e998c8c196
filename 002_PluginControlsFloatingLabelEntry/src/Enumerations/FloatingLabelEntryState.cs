/*
 * Entry states with explicit numbers; Unknown is 0, so an unset field reads as Unknown.
 */
namespace Plugin.Controls.FloatingLabelEntry.Enumerations
{
    public enum FloatingLabelEntryState
    {
        Unknown = 0,
        Neutral = 1,
        Valid = 2,
        Warning = 3,
        Error = 4,
        Info = 5
    }
}
