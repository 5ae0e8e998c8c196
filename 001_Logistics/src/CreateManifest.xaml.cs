/*
 * Builds a manifest by gathering shipments for the current origin. On appearing it checks
 * connectivity, downloads the origin's pending shipments as JSON, then feeds each number passed to
 * the constructor through the find handler so they start out selected. The find handler moves one
 * matching pending shipment into selectedManifests and updates the count and running weight
 * labels. The next and remove handlers pass that same collection and those labels to popups, which
 * can change them.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Android.Content;
using Android.Widget;
using System.Web;
using Logistics.Model;
using Plugin.Connectivity;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateManifest : ContentPage
	{
        /// <summary>
        /// Joined as url + pending + Origin, so the stored company URL must end where this path can
        /// follow directly.
        /// </summary>
        const string pending = "PendingManifest?Location=";
        List<PendingManifestData> lstManifest;
        private bool Connection = false;
        ObservableCollection<PendingManifestData> pendingManifests;
        /// <summary>
        /// Public and bound as the list's items source, so popups given this collection change what
        /// the page shows.
        /// </summary>
        public ObservableCollection<PendingManifestData> selectedManifests = new ObservableCollection<PendingManifestData>();
        string ind = "Updating...";
        string url = "";
        string OriginName = "", user = "", Origin = "";
        readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        ObservableCollection<string> selectedList = new ObservableCollection<string>();

        public  CreateManifest (ObservableCollection<string> selected)
		{
			InitializeComponent ();
			sbAwbno.SetValue(Plugin.Controls.FloatingLabelEntry.ExtendedControls.ExtendedEntry.CustomKeyboardProperty, Plugin.Controls.FloatingLabelEntry.Enumerations.CustomKeyboardEnum.Numeric);
			selectedList= selected;
			NavigationPage.SetHasNavigationBar(this, false);
			// The Properties indexer throws if a key is missing, so these keys must be stored
			// before this page is built.
			OriginName = Application.Current.Properties["OrignName"] as string;
			user = Application.Current.Properties["lbluser"] as string;
			Origin= Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
		}

        /// <summary>
        /// Reads only the device's connection state; no request reaches the server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;
            else
                return true;
        }
        protected async override void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                lblHeading.Text = "MANIFEST FROM " + OriginName;
                // Every path after this push pops the indicator: the catch pops it before showing
                // the error page, and success pops it after the replay loop.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                try
                {
                    var result = await client.GetStringAsync(url + pending + Origin);
                    lstManifest = JsonConvert.DeserializeObject<List<PendingManifestData>>(result);
                }
                catch (Exception ex)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // Rebuilt on every appearance, while selectedManifests is not reset, so earlier
                // picks stay in the list.
                pendingManifests = new ObservableCollection<PendingManifestData>(lstManifest);
                lstViewList.ItemsSource = selectedManifests;
                // Each preselected number goes through the entry text and the find handler, which
                // ignores its null arguments.
                foreach (var item in selectedList)
                {
                    sbAwbno.Text = item;
                    BtnFind_Clicked(null, null);
                }
                // Cleared so later appearances do not replay these numbers and raise "Already
                // Added" toasts.
                selectedList= new ObservableCollection<string>();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }

        void BtnFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                string awbno = sbAwbno.Text;
                try
                {
                    var found = false;
                    // Exact string match; a null AwbNo in the list would throw and land in the
                    // catch below.
                    if (selectedManifests.Where(a => a.AwbNo.Equals(awbno)).Count() != 0)
                    {
                        Toast.MakeText(Android.App.Application.Context, "Already Added", ToastLength.Short).Show();
                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                        return;
                    }
                    // The break means only the first pending shipment with this number is added.
                    foreach (var item in pendingManifests.Where(a => a.AwbNo.Equals(awbno)))
                    {
                        selectedManifests.Add(item);
                        // Adds the weight to the label text, e.g. "1.500" plus 2.25 gives "3.750";
                        // the format keeps three decimals and at least one integer digit. Text
                        // that does not parse throws into the catch.
                        lblWeight.Text = (decimal.Parse(lblWeight.Text) + item.AtualWt).ToString("###########0.000");
                        found = true;
                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                        break;
                    }
                    // Runs whether or not a shipment was found, so the count always reflects the
                    // current selection.
                    CountAwb.Text = selectedManifests.Count.ToString();
                    lstViewList.ItemsSource = selectedManifests;
                    if (!found)
                    {
                        DisplayAlert("Search", "Shipment not found", "ok");
                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                    }
                }
                catch (Exception ex)
                {
                    DisplayAlert("Error", ex.Message, "ok");
                }
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                if (selectedManifests.Count>0)
                {
                    // Not awaited; the popup gets this page and the shared labels so it can update
                    // the totals.
                    Navigation.PushPopupAsync(new ManifestPopup(selectedManifests, lstViewList, CountAwb, lblWeight, this));
                }
                else
                {
                    DisplayAlert("Oops !", "Find At Least One Shipment Number", "ok");
                }
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        void Remove_Tapped(object sender, System.EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The tapped row's command parameter as text, which the removal popup uses to
                // update the collection, count and weight.
                string data = ((TappedEventArgs)e).Parameter.ToString();
                Navigation.PushPopupAsync(new RemovePopup(data, lstViewList, CountAwb, selectedManifests, lblWeight));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
	}
}
