/*
 * Builds the landing page. Each time it appears and the device is online, it shows a loading
 * popup, reads the company URL saved in the application properties, and fetches banner images and
 * branch addresses from it. Two timers then step the banner carousel and the branch list. Taps
 * open the login, tracking or PIN screens, and each checks connectivity first, except the PIN tap.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FirstPage : ContentPage
	{
		bool Connection = false;
		string ind = "Data Loading...";
		readonly HttpClient client = new HttpClient();
		ObservableCollection<BranchAddress> objAdd;
		List<BranchAddress> lstBranch;
		Model.Banner banners;
		// Counts the appearances: the timers of an earlier one stop when the page appears again.
		int shown = 0;
		public FirstPage()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
		}
		/// <summary>
		/// Reports only whether the device has a network connection; the address is never
		/// contacted.
		/// </summary>
		public bool IsBlogReachableAndRunning()
		{
			if (!CrossConnectivity.Current.IsConnected)
			{
				return false;
			}

			return true;
		}
		protected override async void OnAppearing()
		{
			Connection = IsBlogReachableAndRunning();
			if (Connection)
			{
				try
				{
					await Navigation.PushPopupAsync(new Indicator(ind));
					var getURL = Application.Current.Properties["CompanyURL"] as string;
					imgCompany.Source = getURL + "Getlogo";

					var getdata = await client.GetStringAsync(getURL + "getBanner");

					banners = JsonConvert.DeserializeObject<Banner>(getdata);
					string image1 = banners.Banner1;
					string image2 = banners.Banner2;
					string image3 = banners.Banner3;

					// Strips every escaped quote (backslash then quote) from each banner string
					// before the carousel uses it as an image source.
					var bnr = image1.ToString().Replace("\\\"", string.Empty);
					var bnr2 = image2.ToString().Replace("\\\"", string.Empty);
					var bnr3 = image3.ToString().Replace("\\\"", string.Empty);
					var image = new List<string>();
					image.Add(bnr);
					image.Add(bnr2);
					image.Add(bnr3);
					int i = 0;
					// On the second appearance run is 2. The first appearance's timers still hold
					// 1, so they stop at their next turn.
					int run = ++shown;
					MainCarouselView.ItemsSource = image;
					// Each appearance of the page starts the timers again; those of an earlier
					// appearance stop at their next turn, so only one set steps the lists.
					Device.StartTimer(TimeSpan.FromSeconds(3), () =>
					{
						if (run != shown)
							return false;
						i++;
						// With three banners, i goes 1, 2, then wraps to 0, so the carousel cycles
						// every 3 seconds.
						if (i == image.Count)
						{
							i = 0;
						}
						MainCarouselView.SelectedIndex = i;
						return true;
					});

					var Pcontent = await client.GetStringAsync(getURL + "getaddress");
					lstBranch = JsonConvert.DeserializeObject<List<BranchAddress>>(Pcontent);
					objAdd = new ObservableCollection<BranchAddress>(lstBranch);
					clBranch.ItemsSource = objAdd;
					int j = 0;
					Device.StartTimer(TimeSpan.FromSeconds(5), () => {
						if (run != shown)
							return false;
						j++;
						// Wraps the branch index the same way, every 5 seconds.
						if (j == objAdd.Count)
						{
							j = 0;
						}
						clBranch.SelectedIndex = j;
						return true;
					});


					// Removes the indicator pushed at the start, only after both requests have
					// loaded.
					await PopupNavigation.Instance.PopAsync(true);
				}
				catch (HttpRequestException ex)
				{
					// The indicator may already be gone or unpoppable; that failure is shown as an
					// alert and the Network page still opens.
					try
					{

						await PopupNavigation.Instance.PopAsync(true);
					}
					catch (Exception ex1)
					{
						await DisplayAlert("LoginError", ex1.Message, "OK");
					}
					await Navigation.PushAsync(new Network(ex.Message));
				}
			}
			else
			{

				await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
			}
			base.OnAppearing();
		}
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Connection = IsBlogReachableAndRunning();
			if (Connection)
			{
				Navigation.PushAsync(new Login());
			}
			else
			{
				DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
			}
		}
		private void BtnTrack_Clicked(object sender, EventArgs e)
		{
			// An empty entry stops here with the cursor in the field, before connectivity is
			// checked.
			if (string.IsNullOrEmpty(etrAWBNo.Text))
			{
				DisplayAlert("Message", "Please Enter Airwaybil Number", "ok");
				etrAWBNo.Focus();
				return;
			}
			Connection = IsBlogReachableAndRunning();
			if (Connection)
			{
				Navigation.PushAsync(new Tracking(etrAWBNo.Text));
				// Cleared after the push, so the field is empty when the user comes back.
				etrAWBNo.Text = "";
			}
			else
			{
				DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
			}
		}
		private void MPin_Tapped(object sender, EventArgs e)
		{
			try
			{
				// A stored, non-empty MPIN leads to PIN entry; otherwise a popup opens to set one.
				if (Application.Current.Properties.ContainsKey("MPIN") && !Application.Current.Properties["MPIN"].ToString().Equals(""))
				{
					Navigation.PushAsync(new PinView());
				}
				else
				{
					Navigation.PushPopupAsync(new MPINPopup());

				}
			}
			catch (Exception ex)
			{
				DisplayAlert("Error", ex.Message, "ok");
			}
		}
	}
}
