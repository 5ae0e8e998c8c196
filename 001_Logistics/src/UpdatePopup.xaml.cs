/*
 * Shows a popup that, when tapped, displays a progress indicator, downloads an APK into the
 * device's external storage download folder, then reports the result in an alert and closes
 * itself.
 */
using System;
using Android.Content;
using Android.Views.InputMethods;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        string data = "";
        public UpdatePopup()
        {
            InitializeComponent();
            // The indexer throws if "CompanyURL" was never stored, and the as-cast yields null
            // when the stored value is not a string.
            data = Application.Current.Properties["CompanyURL"] as string;
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ACTProgress.IsEnabled = true;
            ACTProgress.IsVisible = true;
            ACTProgress.IsRunning = true;
            
            lblUpdate.Text = "Please wait updating... !";
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                Uri url = new Uri("http://www.updates.example/MobileApp/TrackerEx.apk");
                // DownloadFileAsync returns as soon as the download starts, so the catch below
                // only sees errors raised while starting it.
                wc.DownloadFileAsync(url, Android.OS.Environment.ExternalStorageDirectory + "/download/TrackerEx.apk");
                wc.DownloadFileCompleted += (s,e1) =>
                {
                    // Failures during the transfer arrive here in e1.Error rather than as thrown
                    // exceptions.
                    if (e1.Error != null)
                    {
                        DisplayAlert("Download Error", e1.Error.Message, "ok");
                    }
                    else
                    {
                        DisplayAlert("Update", "Application Updated Successfully !\n Now go to divice's download folder and reinstall updated version.", "ok");
                    }
                    // The popup closes after either alert, whether the download failed or
                    // succeeded.
                    PopupNavigation.Instance.PopAsync();
                };
            }
            catch (Exception ex)
            {
                await DisplayAlert("Download Error", ex.Message, "ok");
            }

        }
    }
}
