/*
 * Groups appearance values as plain settable properties: an icon image, background, text and
 * border colors, a message string and a border thickness.
 */
using Xamarin.Forms;

namespace Plugin.Controls.FloatingLabelEntry.Base
{
    public class FloatingLabelEntryStateProperties
    {
        public ImageSource IconSource { get; set; }
        public Color BackgroundColor { get; set; }
        public string InfoMessage { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public float BorderThickness { get; set; }
    }
}
