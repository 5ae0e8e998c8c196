/*
 * Shows the result of a manifest submission: the constructor stores the shipment value, error flag
 * and message, and OnAppearing chooses a green success or yellow error layout and tints the
 * navigation bar to match. The OK button closes the page.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManifestResult : ContentPage
	{
		bool HasError = false;
		string Message = "";
		string Data = "";
		public ManifestResult(String data, Boolean error, string message)
		{
			InitializeComponent();

			Message = message;
			HasError = error;
			Data = data;
		
		}

		protected override void OnAppearing()
		{
			lblMessage.Text = "Processing...";

			// Double quotes are stripped so that a JSON-quoted message shows as bare text.
			string json = Message.ToString().Replace("\"", string.Empty);

			// Both branches hide the spinner; only success shows the shipment number and the check
			// image.
			if (HasError == false)
			{
				lblData.IsVisible = true;
				lblData.Text = "Shipment Number  =  " + Data;

				stlResult.BackgroundColor = Color.FromHex("#88B14B");

				ACTProgress.IsVisible = false;
				ACTProgress.IsRunning = false;
				ACTProgress.IsEnabled = false;

				lblMessage.Text = json;
				imgOk.IsVisible = true;
				(Application.Current.MainPage as NavigationPage).BarBackgroundColor = stlResult.BackgroundColor;

			}
			else{
				imgOk.IsVisible = false;
				lblData.IsVisible = false;

				stlResult.BackgroundColor = Color.FromHex("#FFCC33");

				ACTProgress.IsVisible = false;
				ACTProgress.IsRunning = false;
				ACTProgress.IsEnabled = false;

				lblMessage.Text = json;
				(Application.Current.MainPage as NavigationPage).BarBackgroundColor = stlResult.BackgroundColor;
			}

			base.OnAppearing();
          
		}
		void BtnOk_Clicked(object sender, EventArgs e)
		{
			// Takes this page out of the navigation stack directly, rather than popping it.
			Navigation.RemovePage(this);
		}
	}
}
