/*
 * Lets a page pick the keyboard through CustomKeyboardEnum: the bindable property's change
 * callback converts each new value with ToKeyboard and assigns the result to Entry.Keyboard.
 */
using Plugin.Controls.FloatingLabelEntry.Enumerations;
using Xamarin.Forms;

namespace Plugin.Controls.FloatingLabelEntry.ExtendedControls
{
    /// <summary>
    /// An Entry whose keyboard is chosen through CustomKeyboard; setting it sets Keyboard to match.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        /// <summary>
        /// Xamarin.Forms calls propertyChanged only when the value actually changes, so the default
        /// Text never runs it: until CustomKeyboard is set to another value, Keyboard keeps Entry's
        /// own default.
        /// </summary>
        public static readonly BindableProperty CustomKeyboardProperty = BindableProperty.Create(
            nameof(CustomKeyboard), typeof(CustomKeyboardEnum), typeof(ExtendedEntry), CustomKeyboardEnum.Text,
            propertyChanged: (bindable, oldValue, newValue) => ((ExtendedEntry)bindable).Keyboard = ToKeyboard((CustomKeyboardEnum)newValue));

        public CustomKeyboardEnum CustomKeyboard
        {
            get { return (CustomKeyboardEnum)GetValue(CustomKeyboardProperty); }
            set { SetValue(CustomKeyboardProperty, value); }
        }

        static Keyboard ToKeyboard(CustomKeyboardEnum keyboard)
        {
            // Several values share one keyboard: VisiblePassword gives Plain and EmailAndNumeric
            // gives Email, and any value not listed falls through to Keyboard.Default.
            switch (keyboard)
            {
                case CustomKeyboardEnum.Text: return Keyboard.Text;
                case CustomKeyboardEnum.Plain:
                case CustomKeyboardEnum.VisiblePassword: return Keyboard.Plain;
                case CustomKeyboardEnum.Chat: return Keyboard.Chat;
                case CustomKeyboardEnum.Email:
                case CustomKeyboardEnum.EmailAndNumeric: return Keyboard.Email;
                case CustomKeyboardEnum.Numeric: return Keyboard.Numeric;
                case CustomKeyboardEnum.Phone: return Keyboard.Telephone;
                case CustomKeyboardEnum.Url: return Keyboard.Url;
                default: return Keyboard.Default;
            }
        }
    }
}
