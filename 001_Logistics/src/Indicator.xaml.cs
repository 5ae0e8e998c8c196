/*
 * Popup page that shows the message passed to its constructor.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Indicator : PopupPage
    {
        string str = "";
        public Indicator(string ind)
        {
            str = ind;
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // The label is filled on each appearance from the stored string, after
            // InitializeComponent has created it.
            lblmessage.Text = str;
            base.OnAppearing();
        }
    }
}
