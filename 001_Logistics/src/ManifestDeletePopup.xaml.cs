/*
 * Deletes a manifest or a runsheet on the server as soon as the page appears, then shows the
 * server's answer. The constructor reads the origin, user and service address from the
 * application's Properties store and keeps the key and the number. OnAppearing checks
 * connectivity, builds a GET query from those values and deserializes the reply into GManifest.
 * The reply's HasError flag picks a success or an error layout, and the navigation bar takes the
 * same color. A failed request pushes the Network page instead, and the OK button removes this
 * page from the navigation stack.
 */
using System;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;
using Logistics.Model;
using System.Net.Http;
using Plugin.Connectivity;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManifestDeletePopup: Xamarin.Forms.ContentPage
    {
        private bool Connection = false;
        private string url = "";
        private string OriginName = "";
        private string user = "";
        private string Origin = "";
        /// <summary>
        /// One client per page instance, shared by the manifest and the runsheet branches.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Both endpoint constants end in "Origin=", so each query string appended to them must
        /// start with the origin value.
        /// </summary>
        private const string strManifestDelete = "DeleteManifest?Origin=";
        private const string strDRSDelete = "DeleteRunsheet?Origin=";
        private string Manifest = "";
        private GManifest result;
        private bool Haserror = false;
        private int Data = 0;
        private int KEY = 0;
        /// <summary>
        /// A key of 1 selects the manifest delete, and any other value selects the runsheet delete.
        /// The manifest argument is the number sent in either case.
        /// </summary>
        public ManifestDeletePopup (int key, string manifest)
        {
            InitializeComponent();
            Manifest = manifest;
            // These Properties keys must be set before this page is built. A missing key throws,
            // and a value that is not a string becomes null.
            OriginName = Xamarin.Forms.Application.Current.Properties["OrignName"] as string;
            user = Xamarin.Forms.Application.Current.Properties["lbluser"] as string;
            Origin = Xamarin.Forms.Application.Current.Properties["Origin"] as string;
            url = Xamarin.Forms.Application.Current.Properties["CompanyURL"] as string ;
            KEY = key;
        }
        /// <summary>
        /// Reports only whether the device says it has a network connection. No server is
        /// contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var cc = Plugin.Connectivity.CrossConnectivity.Current;
            if (!cc.IsConnected) { return false; }
            return true;
        }

        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                lblMessage.Text = "Processing...";
                if (KEY == 1)
                {
                    // For example, Origin "A", user "B" and Manifest "M1" give
                    // "A&UserName=B&Manifest=M1".
                    string strdelete = Origin + "&UserName=" + user + "&Manifest=" + Manifest;
                    string revert = "";
                    try
                    {
                        // A timeout raises a different exception type than a lost connection;
                        // both lead to the Network page.
                        revert = await client.GetStringAsync(url + strManifestDelete + strdelete);
                    }
                    catch (Exception httpEx)
                    {
                        // Returns right after the push, so base.OnAppearing is skipped on this
                        // path and the result labels are left unchanged.
                        await Navigation.PushAsync(new Network(httpEx.Message));
                        return;
                    }

                    // The reply must be a JSON object carrying HasError and Message.
                    result = JsonConvert.DeserializeObject<GManifest>(revert);
                    Haserror = result.HasError;
                    // Strips double quotes from the server text. For example, "\"Deleted\""
                    // becomes Deleted.
                    string message = result.Message.ToString().Replace("\"", string.Empty);
                    if (!Haserror)
                    {
                        lblData.IsVisible = true;
                        lblData.Text = "Manifest Number  =  " + Manifest;
                        stlResult.BackgroundColor = Xamarin.Forms.Color.FromHex("#88B14B");
                        ACTProgress.IsVisible = false;
                        ACTProgress.IsRunning = false;
                        ACTProgress.IsEnabled = false;
                        lblMessage.Text = message;
                        btnPrint.IsVisible = false;
                        lblPrint.IsVisible = false;
                        // The next statement casts MainPage to NavigationPage, so this page
                        // assumes the app's root is a NavigationPage.
                        imgOk.Source = "Ok1.png";
                        ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                    }
                    else
                    {
                        // On error the number label is hidden and only the server's message is
                        // shown.
                        lblData.IsVisible = false;
                        stlResult.BackgroundColor = Xamarin.Forms.Color.FromHex("#F5A624");
                        ACTProgress.IsVisible = false;
                        ACTProgress.IsRunning = false;
                        ACTProgress.IsEnabled = false;
                        lblMessage.Text = message;
                        btnPrint.IsVisible = false;
                        lblPrint.IsVisible = false;
                        imgOk.Source = "Error.png";
                        ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                    }
                }
                else
                {
                    // Same flow as the manifest branch, except that the number goes in the DrsNo
                    // parameter to the runsheet endpoint.
                    string strdelete = Origin + "&UserName=" + user + "&DrsNo=" + Manifest;
                    string revert = "";
                    try
                    {
                        revert = await client.GetStringAsync(url + strDRSDelete + strdelete);
                    }
                    catch (Exception httpEx)
                    {
                        await Navigation.PushAsync(new Network(httpEx.Message));
                        return;
                    }
                    result = JsonConvert.DeserializeObject<GManifest>(revert);
                    string message = result.Message.ToString().Replace("\"", string.Empty);
                    Haserror = result.HasError;
                    if (!Haserror)
                    {
                        lblData.IsVisible = true;
                        lblData.Text = "DRS Number  =  " + Manifest;
                        stlResult.BackgroundColor = Xamarin.Forms.Color.FromHex("#88B14B");
                        ACTProgress.IsVisible = false;
                        ACTProgress.IsRunning = false;
                        ACTProgress.IsEnabled = false;
                        lblMessage.Text = message;
                        imgOk.Source = "Ok1.png";
                        btnPrint.IsVisible = false;
                        lblPrint.IsVisible = false;
                        ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                    }
                    else
                    {
                        imgOk.Source = "Error.png";
                        lblData.IsVisible = false;
                        stlResult.BackgroundColor = Xamarin.Forms.Color.FromHex("#F5A624");
                        ACTProgress.IsVisible = false;
                        ACTProgress.IsRunning = false;
                        ACTProgress.IsEnabled = false;
                        lblMessage.Text = message;
                        btnPrint.IsVisible = false;
                        lblPrint.IsVisible = false;
                        ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                    }
                }
            }
            else
            {
                // The alert only shows a message and does not send the request again. A new
                // attempt happens only when the page appears again.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // Reached only after the request has finished or no connection was found, because the
            // request awaits above.
            base.OnAppearing();
        }

        private void BtnOk_Clicked(object sender, EventArgs e)
        {
            // Takes this page out of the stack directly, without a pop animation.
            Navigation.RemovePage(this);
        }
    }
}
