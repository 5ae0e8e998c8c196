/*
 * A Xamarin.Forms page that checks a user's login against a company server and then lets them set
 * a four-character PIN. When the page appears, it reads the server base address from the app
 * properties. When the password box loses focus, the credentials are posted to that address, the
 * reply's name and origin are stored as app properties, and the PIN area is unlocked. Four
 * one-character entries rebuild the shared PIN field on every change, and the save button stores
 * it under "MPIN" only when it has exactly four characters.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Logistics.Model;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateMPIN : ContentPage
    {       
        /// <summary>
        /// Holds the last deserialized login reply; it is set and read only inside
        /// EtrPassword_Unfocused.
        /// </summary>
        private  GetOrigin login;
        /// <summary>
        /// Joined directly to url with no separator, so the stored CompanyURL must already end the
        /// way the server expects.
        /// </summary>
        private  const string urllogin = "Login";
        public CreateMPIN()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilt from all four entries on every text change; BtnSave_Clicked decides validity
        /// from its length alone.
        /// </summary>
        string PIN = "";

        protected async override void OnAppearing()
        {
            etrUsername.Focus();
             // The busy popup covers reading the base address, and the PopAsync two lines down
             // removes it again.
             await this.Navigation.PushPopupAsync(new Indicator(ind));
            url = Application.Current.Properties["CompanyURL"] as string;
            await PopupNavigation.Instance.PopAsync();
            base.OnAppearing();
        }
        private string url = "";       
        private bool Connection = false;
        /// <summary>
        /// One client instance is reused for every login attempt made from this page.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Reports only whether the device has a network connection; no server is contacted here.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            IConnectivity connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
            {
                return false ;
            }
            else
            {
                return true;
            }
            
        }

        private void First_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null Text joins as empty, so with "1" and "2" in the first two boxes and the rest
            // empty, PIN becomes "12".
            PIN = first.Text + second.Text + third.Text + last.Text;
            // Focus moves on before any trimming, so typing one character jumps straight to the
            // next box.
            second.Focus();
            var entry = (Entry)sender;
            var length = entry.Text.ToString().Length;
            if (length > 1)
            {
                // A second keystroke in a filled box, such as "12", is cut back to "1". Setting
                // Text raises this handler again with length 1.
                first.Text = entry.Text.ToString().Remove(length - 1);
                second.Focus();
            }
        }

        private void Second_TextChanged(object sender, TextChangedEventArgs e)
        {
            PIN = first.Text + second.Text + third.Text + last.Text;
            third.Focus();
            var entry = (Entry)sender;
            var length = entry.Text.ToString().Length;
            if (length > 1)
            {
                second.Text = entry.Text.ToString().Remove(length - 1);
                third.Focus();
            }
        }

        private void Third_TextChanged(object sender, TextChangedEventArgs e)
        {
            PIN = first.Text + second.Text + third.Text + last.Text;
            last.Focus();
            var entry = (Entry)sender;
            var length = entry.Text.ToString().Length;
            if (length > 1)
            {
                third.Text = entry.Text.ToString().Remove(length - 1);
                last.Focus();
            }
        }

        /// <summary>
        /// Unlike the other boxes, this one moves focus to the save button only when it overflows.
        /// </summary>
        private void Last_TextChanged(object sender, TextChangedEventArgs e)
        {
            PIN = first.Text + second.Text + third.Text + last.Text;
            var entry = (Entry)sender;
            var length = entry.Text.ToString().Length;
            if (length > 1)
            {
                last.Text = entry.Text.ToString().Remove(length - 1);
                btnSave.Focus();
            }
            // The button is enabled by any change here, including a deletion, so the length check
            // on save is what rejects short PINs.
            btnSave.IsEnabled = true;
            btnSave.BackgroundColor = Color.Green;
        }

        private async void BtnSave_Clicked(object sender, EventArgs e)
        {
            // Characters are counted, not digits, so "123" falls to the reset branch.
            if (PIN.Length.Equals(4))
            {
                Application.Current.Properties["MPIN"] = PIN.ToString();
                await Application.Current.SavePropertiesAsync();
                await DisplayAlert("SET PIN", "Pin Set Successed...", "Finish");
                // Dropping this page from the stack returns the user to the page beneath it.
                Navigation.RemovePage(this);
            }
            else
            {
                // Clearing each box fires its TextChanged handler, which rebuilds PIN as empty and
                // moves focus along. Focus is set back to the first box after the alert.
                first.Text = "";
                second.Text = "";
                third.Text = "";
                last.Text = "";
                await DisplayAlert("SET PIN", "Invalid Pin !", "Retry");
                first.Focus();
            }
        }

        private async void EtrPassword_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Both fields need at least two characters. A null Text throws here and is caught
                // by the outer catch.
                if (etrUsername.Text.Length > 1 && etrPassword.Text.Length > 1)
                {
              
            Application.Current.Properties["lbluser"] = etrUsername.Text;
            Connection = IsBlogReachableAndRunning();
                if (Connection)
                {
                    try
                    {
                        await this.Navigation.PushPopupAsync(new Indicator(ind));
                        string result = "";
                        try
                        {
                            // Sends the form fields "Username" and "password". A non-success
                            // status throws HttpRequestException, which opens the Network page
                            // with the message and leaves result empty.
                            result = await (await client.PostAsync(url + urllogin, new FormUrlEncodedContent(new Dictionary<string, string> { { "Username", etrUsername.Text }, { "password", etrPassword.Text } }))).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                        }
                        catch (HttpRequestException ex)
                        {
                            await this.Navigation.PushAsync(new Network(ex.Message));
                        }
                        // The reply is read as a JSON object with Name, Origin_Code and
                        // Origin_Name.
                        login = JsonConvert.DeserializeObject<GetOrigin>(result);
                        var name = login.Name;
                        var Origin_Code = login.Origin_Code;
                        var Origin_Name = login.Origin_Name;

                        var username = name.ToString().Replace("\"", string.Empty);

                        Application.Current.Properties["Name"] = name.ToString();
                        Application.Current.Properties["Origin"] = Origin_Code.ToString();
                        Application.Current.Properties["OrignName"] = Origin_Name.ToString();
                        await Application.Current.SavePropertiesAsync();

                        Context context = Android.App.Application.Context;

                        // An empty Name counts as rejected credentials. A non-empty Name makes the
                        // PIN frame opaque and enables its layout.
                        if (name.Length < 1)
                        {
                            await PopupNavigation.Instance.PopAsync();
                            Android.Widget.Toast.MakeText(context, "Incorrect Login Credencial !", Android.Widget.ToastLength.Short).Show();
                            etrUsername.Focus();
                        }
                        else
                        {
                            await PopupNavigation.Instance.PopAsync();
                            frmpin.Opacity = 1;
                            stlpin.IsEnabled = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure in the login block closes the busy popup before the error
                        // message is shown.
                        await PopupNavigation.Instance.PopAsync();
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
            }
            }
            catch (Exception ex) { }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // All four boxes are switched together based on the first box's state, so they stay in
            // step.
            if (first.IsPassword.Equals(true))
            {
                first.IsPassword = false;
                second.IsPassword = false;
                third.IsPassword = false;
                last.IsPassword = false;

            }
            else
            {
                first.IsPassword = true;
                second.IsPassword = true;
                third.IsPassword = true;
                last.IsPassword = true;
            }
        }
        /// <summary>
        /// The busy text shown by the Indicator popup in both OnAppearing and the login check.
        /// </summary>
        string ind = "Login Verifying...";
    }

  
}
