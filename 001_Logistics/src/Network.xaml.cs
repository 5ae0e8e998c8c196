/*
 * Shows a connection-failure page without a navigation bar and keeps the error text it is given,
 * so a tap can open ErrorPage with that text or Reconnect can drop this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Network : ContentPage
    {
        string Error="";

        public Network(string error)
		{

            NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
            Error = error;
		}

        private void BtnReconnect_Clicked(object sender, EventArgs e)
        {
            // Removing this page from the stack reveals the page beneath it.
            Navigation.RemovePage(this);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Passes along the text captured in the constructor.
            Navigation.PushAsync(new ErrorPage(Error));
        }
    }
}
