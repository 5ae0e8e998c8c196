/*
 * A popup that asks the server to inscan one manifest at this location. The constructor reads the
 * location code, location name and base URL from application properties and takes the caller's
 * collection, list view and count label so it can update them. The scan button checks connectivity
 * and sends a GET request. On success it removes the manifest from the shared collection,
 * refreshes the caller's list and count, shows the server's reply and closes. On an HTTP failure
 * it closes itself and opens a Network page.
 */
using Plugin.Connectivity;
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
    public partial class InscanPopManifest : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Path appended to the company URL; the manifest number follows directly after the equals
        /// sign.
        /// </summary>
        const string InscanManifest = "InscanBySum?Manifest=";
        private bool Connection = false;
        private string ManifestNo = "";
        private string Manifest = "";
        private string Origin = "";
        string ind = "Updating...";
        private string Location_Code = "";
        private string LocationName = "";
        string url = "";
        private ObservableCollection<Model.InscanManifest> inscanByManifest = new ObservableCollection<Model.InscanManifest>();
        HttpClient client = new HttpClient();
        private ListView lst = new ListView();
        private Label lblCount = new Label();

        /// <summary>
        /// The list and label belong to the calling page, so changes made here show up there.
        /// </summary>
        public InscanPopManifest(ObservableCollection<Model.InscanManifest> objManifest, ListView list, Label lbl, string manifest)
        {
            InitializeComponent();
            Location_Code = Application.Current.Properties["Origin"] as string;
            LocationName = Application.Current.Properties["OrignName"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            // The manifest is expected as "number-origin"; for example, "M12-DEL" gives Manifest
            // "M12" and Origin "DEL". ManifestNo keeps the full string for matching at removal.
            ManifestNo = manifest;
            Manifest = manifest.Split('-')[0];
            Origin = manifest.Split('-')[1];
            lblManifest.Text = Manifest;
            inscanByManifest = objManifest;
            lst = list;
            lblCount = lbl;
        }
        public bool IsBlogReachableAndRunning()
        {
            
            // Reports only the plugin's connected flag; the server itself is not contacted.
            var isReachable = CrossConnectivity.Current.IsConnected;
            if (isReachable == false)
            {
                return false;
            }

            return true;
        }
        private async void BtnScanManifest_Clicked(object sender, EventArgs e)
        {
            stlbutton1.IsVisible = false;
            stlActivity1.IsVisible = true;
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                // Only the remark is URL-escaped, and a null remark is sent as an empty string.
                string bymanifest = Manifest + "&Origin=" + Origin + "&Dest=" + Location_Code + "&Destname=" + LocationName + "&remark=" + Uri.EscapeDataString(etrRemark1.Text ?? "");
                string response = ""; 
                try
                {
                    response = await client.GetStringAsync(url + InscanManifest + bymanifest);
                }
                catch (HttpRequestException ex)
                {
                    // A failed pop is ignored so the Network page still opens.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // Removes the first entry whose ManifestNo equals the full constructor argument.
                inscanByManifest.Remove(inscanByManifest.Where(a => a.ManifestNo.Equals(ManifestNo)).ToList().First());
                lst.ItemsSource = inscanByManifest;
                lblCount.Text = " Total Count = " + inscanByManifest.Count().ToString();
                await DisplayAlert("Confirmation", response.ToString(), "Close");
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void BtnCancelManifest_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
