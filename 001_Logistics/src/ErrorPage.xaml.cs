/*
 * Shows an error text passed to the constructor, holding it until the page appears, then putting
 * it in the lblError label and whitening the navigation bar.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : ContentPage
    {
        string Message = "";
        public ErrorPage(string Error)
        {
            InitializeComponent();
            Message = Error;
            Title = "Share Error Message";
        }
        protected override void OnAppearing()
        {
            ((NavigationPage)App.Current.MainPage).BarBackgroundColor = Color.White;
            lblError.Text = Message;
            base.OnAppearing();
        }
	}
}
