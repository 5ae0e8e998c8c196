/*
 * Shows a settings page whose content and behaviour come entirely from its XAML markup.
 */
using Plugin.Connectivity.Abstractions;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            InitializeComponent();
        }

    }
}
