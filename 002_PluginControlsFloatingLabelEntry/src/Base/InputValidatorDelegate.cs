/*
 * Validators map the input text, plus an optional regEx string that defaults to null, to a state.
 */
using Plugin.Controls.FloatingLabelEntry.Enumerations;

namespace Plugin.Controls.FloatingLabelEntry.Base
{
    public delegate FloatingLabelEntryState InputValidatorDelegate(string inputValue, string regEx = null);
}
