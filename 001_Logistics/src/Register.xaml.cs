/*
 * Registers the device to a company by looking up the company code the user typed. The tap handler
 * first checks that the device reports a network connection, then shows a loading popup and asks a
 * web API for the company's URL. A blank answer shows an error. Otherwise the URL and code are
 * saved in the application properties, the next page opens, and this page is taken off the
 * navigation stack.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Register : ContentPage
    {
        string UrlResult = "";
        /// <summary>
        /// The typed company code is appended directly to the end of this address to form the
        /// request.
        /// </summary>
        const string url = "http://www.qualevionet.example/webapi/Mobile.svc/QualevioApi/GetCompanyurl?CompanyID=";
        bool Connection = false;
        /// <summary>
        /// Text for the loading popup, set in the constructor.
        /// </summary>
        string ind = "";
        /// <summary>
        /// One client instance is reused for every tap.
        /// </summary>
        HttpClient client = new HttpClient();
        public Register()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            ind = "Verifying...";
        }
        /// <summary>
        /// Only checks whether the device reports a connection; no request is made to any server
        /// here.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // A code of zero or one character is ignored without any message.
                if (!string.IsNullOrEmpty(etrCompanyCode.Text) && etrCompanyCode.Text.Length > 1)
                {
                    {

                        await Navigation.PushPopupAsync(new Indicator(ind));

                        var Code = etrCompanyCode.Text.ToString();

                        try
                        {
                            UrlResult = await client.GetStringAsync(url + Code);
                        }
                        catch (Exception ex)
                        {
                            // If the request fails, the popup is closed first. If closing it also
                            // fails, that error is alerted before moving to the Network page with
                            // the request's error.
                            try
                            {
                                await PopupNavigation.Instance.PopAsync(true);

                            }
                            catch (Exception ex1)
                            {
                                await DisplayAlert("Error", ex1.Message, "Retry");
                            }
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }


                        // Removes backslashes and double quotes from the reply, so a quoted string
                        // like "\"abc\"" becomes abc.
                        var htmlText = UrlResult.ToString().Replace(@"\", string.Empty);
                        var url1 = htmlText.ToString().Replace("\"", string.Empty);
                        // A reply that is empty after stripping is treated as an unknown company
                        // code.
                        if (url1.Equals(""))
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await DisplayAlert("Error", "Code Does Not Matched ! Please Contact Qualevio It Services", "ok");
                        }
                        else
                        {
                            Application.Current.Properties["CompanyURL"] = url1.ToString();
                            Application.Current.Properties["CompanyCode"] = etrCompanyCode.Text.ToString();
                            // Writes the two properties set above to storage so they persist.
                            await Application.Current.SavePropertiesAsync();
                            // Reads the version name through the Android package manager, so this
                            // line works only on Android.
                            string appVersion = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
                            await Navigation.PushAsync(new Flash(appVersion));

                            await PopupNavigation.Instance.PopAsync(true);
                            // Removing this page means Back from the next page does not return to
                            // registration.
                            Navigation.RemovePage(this);
                        }

                    }
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }



        }
    }
}
