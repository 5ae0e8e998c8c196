/*
 * Signs a user in against a company-specific web service. When the page appears, it reads the
 * company base URL from the application properties and loads the company logo from that URL. The
 * login handler checks that both fields are filled and that the device has a connection. It then
 * posts the credentials to the base URL plus "Login" and reads the JSON reply into a GetOrigin. It
 * stores the returned name and origin values in the application properties and opens Home when the
 * name is non-empty. A login attempt depends on the url field set in OnAppearing.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// ind is the busy-popup text used both when the page appears and during login.
        /// </summary>
        private string url, ind = "Login Verifying....";
        /// <summary>
        /// This is appended to the base URL with plain concatenation, so the stored base must
        /// supply any separator.
        /// </summary>
        private const string urllogin = "Login";
        private GetOrigin login;
        bool Connection = false;
        /// <summary>
        /// One client instance is kept for the page and reused for every login attempt.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        public Login()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
           
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            etrUsername.Focus();
            // The busy popup is pushed here and popped at the end of this method, around the
            // property reads.
            await Navigation.PushPopupAsync(new Indicator(ind));
            url = Application.Current.Properties["CompanyURL"] as string;
            // The logo address is built the same way as the login address, by appending "Getlogo"
            // to the base.
            imgCompany.Source = Application.Current.Properties["CompanyURL"] + "Getlogo";
            await PopupNavigation.Instance.PopAsync(true);
        }
        public bool IsBlogReachableAndRunning() //this method is for checking with the Plugin.Connectivity and determine whether Cellular data or WiFi is avaiable on the device
        {
            var cl = CrossConnectivity.Current;
            if (!cl.IsConnected) return false;
            return true;
        }
        async void BtnLogin_Clicked(object sender, EventArgs e)
        {
          
            if (!string.IsNullOrEmpty(etrUsername.Text) && !string.IsNullOrEmpty(etrPassword.Text))
            {
                // The username is saved before connectivity and credentials are checked, so it is
                // stored even when the login fails.
                Application.Current.Properties["lbluser"] = etrUsername.Text;
                await Application.Current.SavePropertiesAsync();
                Connection = IsBlogReachableAndRunning(); //Calling Connection
                if (Connection)
                {
                    try
                    {
                        // Every path after this push pops the popup: the failure branch, the
                        // success branch and the outer catch.
                        await Navigation.PushPopupAsync(new Indicator(ind));
                        string result = "";
                        try
                        {
                            // The credentials go in the body of a POST, never in the URL.
                            result = await (await client.PostAsync(url + urllogin, new FormUrlEncodedContent(new Dictionary<string, string> { { "Username", etrUsername.Text }, { "password", etrPassword.Text } }))).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                        }
                       catch (HttpRequestException ex)
                        {
                            // After the Network page is pushed, result is still empty and the
                            // method carries on below.
                            await Navigation.PushAsync(new Network(ex.Message));
                        }
                        // indicatorFrame is an on-page element, separate from the popup.
                        indicatorFrame.IsVisible = false;
                        login = JsonConvert.DeserializeObject<GetOrigin>(result);
                        var Username = login.Name;
                        var OriginCode = login.Origin_Code;
                        var OriginName = login.Origin_Name;
                        String username = Username.ToString().Replace("\"", string.Empty);
                        // Name, Origin and OrignName are written before the name is checked, so
                        // they are stored even on a rejected login.
                        Application.Current.Properties["Name"] = Username.ToString();
                        Application.Current.Properties["Origin"] = OriginCode.ToString();
                        Application.Current.Properties["OrignName"] = OriginName.ToString();
                        await Application.Current.SavePropertiesAsync();

                        // An empty Name in the reply is what marks the credentials as rejected.
                        if (Username.Length < 1)
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await DisplayAlert("Login", "Login Fail", "OK");
                            etrUsername.Focus();
                            etrUsername.Text = "";
                            etrPassword.Text = "";
                        }
                        else
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            await DisplayAlert("Login", "Login Successfully", "OK");

                            await Navigation.PushAsync(new Home());
                            //clear login entry
                            etrUsername.Text = "";
                            etrPassword.Text = "";

                        }
                    }
                    catch (Exception ex)
                    {
                        // This catches errors from reading the reply or from the property values,
                        // and closes the popup.
                        await PopupNavigation.Instance.PopAsync(true);
                        await DisplayAlert("Error", ex.Message, "ok");
                    }
                }
                else
                {
                    await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                await DisplayAlert("Login", "Please Enter Login Credencial", "OK");
                etrUsername.Focus();
                etrUsername.Text = "";
                etrPassword.Text = "";
            }
        }

        private void EtrPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the password length enables the button, which is why the click handler still
            // checks the username.
            if (etrPassword.Text.Length > 0)
            {
                btnLogin.IsEnabled = true;
                btnLogin.Opacity = 1;
            }
            else
            {
                btnLogin.IsEnabled = false;
                btnLogin.Opacity = 0.5;
            }
        }
        async void UserRegister_Tapped(object sender, EventArgs e)
        {
            // Opens the registration page on top of this one.
            await Navigation.PushAsync(new UserRegister());
        }
    }
}
