/*
 * Runs a user registration page: when it appears and the device reports a connection, it shows the
 * newest profile picture saved in a local SQLite database and fetches the branch list as JSON from
 * the company URL into the branch combo box. Typing in that box filters the list, and leaving it
 * sets the validBranch flag, which the register button checks with the phone and password rules
 * before sending every field in one GET query string and showing the server's reply. Tapping the
 * picture takes or picks a photo, shows it and appends its bytes as a new database row, which the
 * next OnAppearing reads back.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRegister : ContentPage
    {
        Model.Annotation ant;
        bool Connection = false;
        MediaFile file;
        /// <summary>
        /// Both endpoint names are appended straight to the company base URL, so that base must
        /// already end with its own separator.
        /// </summary>
        const string urlLocation = "Location";
        /// <summary>
        /// The query starts with the mobile value; BtnRegister_Clicked appends the escaped phone
        /// and the remaining fields to it.
        /// </summary>
        const string strsend = "Createuser?mobile=";
        string url = "";
        /// <summary>
        /// One client is reused for the branch fetch and the registration request.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// Stays null until the branch list loads, which CmbBranch_TextChanged relies on to skip
        /// filtering.
        /// </summary>
        ObservableCollection<Model.LocationMast> Objloc;
        List<Model.LocationMast> loc;
        /// <summary>
        /// Starts true, so a user who never enters and leaves the branch box passes the first check
        /// in BtnRegister_Clicked and is stopped by the SelectedItem check instead.
        /// </summary>
        bool validBranch = true;
        SQLiteConnection con;
        /// <summary>
        /// Text shown in the busy popup during both network calls.
        /// </summary>
        string ind = "Updating...";
        public UserRegister()
        {
            // Read once at construction, so a base URL changed later in the app's properties is
            // not seen by this page.
            url = Application.Current.Properties["CompanyURL"] as string;
            InitializeComponent();
            Title = "  Registration Page";
        }
        protected async override void OnAppearing()
        {
            // With no connection the page skips the picture and branch loading and only shows the
            // retry alert.
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                try
                {
                    // The same database file is opened again by the photo handler, which is where
                    // the rows read here come from.
                    string fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sqlite1.db3");

                    // Create the connection
                    con = new SQLiteConnection(fullPath, true);
                    try
                    {
                        // Makes sure the picture table exists before it is read below.
                        con.CreateTable<Model.ProfileDP>();
                    }
                    catch (Exception ex)
                    {

                    }
                    Model.ProfileDP profileDP = new Model.ProfileDP();
                    try
                    {
                        // Each saved photo is a new row, so the last row is the most recent
                        // picture.
                        profileDP = con.Table<Model.ProfileDP>().ToList().LastOrDefault();

                        if (profileDP.GetImage != null)
                        {
                            Stream ms = new MemoryStream(profileDP.GetImage);
                            dp.Source = ImageSource.FromStream(() => ms);
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                    etrName.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
                    // The busy popup is pushed before the fetch and has to be popped on both the
                    // success and the HttpRequestException paths.
                    await Navigation.PushPopupAsync(new Indicator(ind));

                    var loca = await client.GetStringAsync(url + urlLocation);
                    loc = JsonConvert.DeserializeObject<List<Model.LocationMast>>(loca);
                    Objloc = new ObservableCollection<Model.LocationMast>(loc);
                    // The combo shows only each entry's Data text; the other handlers split that
                    // text on '-' to filter and to pick the value sent.
                    cmbBranch.ItemsSource = Objloc.Select(a => a.Data).ToList();
                    await PopupNavigation.Instance.PopAsync();
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ea1)
                    {

                        await DisplayAlert("LoginError", ea1.Message, "OK");
                    }
                    // A network failure replaces this page's flow with the Network page, carrying
                    // the error message.
                    await Navigation.PushAsync(new Network(ex.Message));
                }

            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }

        /// <summary>
        /// Answers only whether the device reports a connection; it sends no request to the server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var crossConnectivity = CrossConnectivity.Current;

            if (!crossConnectivity.IsConnected)
            {
                return false;
            }

            return true;
        }

        private void EtrPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = entry.Text;
            if (text.Length > 10)
            {
                // Drops the last character once the text passes 10, so an 11th typed digit is
                // removed and the box holds 10 again.
                etrPhone.Text = text.Remove(text.Length - 1);
            }
        }

        private void EtrConfirm_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Runs when the confirm box loses focus and only sets the error text;
                // BtnRegister_Clicked repeats the comparison before sending.
                if (etrConfirm.Text.Equals(etrPassword.Text))
                {
                    etrConfirm.ErrorText = "";

                }
                else
                {
                    etrConfirm.ErrorText = "Password do not matched";
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void EtrPhone_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Empty text gets the required message and any length other than exactly 10 the
                // invalid message, matching the rule BtnRegister_Clicked enforces.
                if (etrPhone.Text.Length < 1)
                {
                    etrPhone.ErrorText = "Required mobile number";
                }
                else if (!etrPhone.Text.Length.Equals(10))
                {
                    etrPhone.ErrorText = "Enter valid mobile number";

                }
                else
                {
                    etrPhone.ErrorText = "";

                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void BtnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks run in a fixed order (branch validity, branch chosen, phone of exactly 10
                // characters, both passwords present, passwords equal); the first failure shows an
                // alert, focuses that field and sends nothing.
                if (!validBranch)
                {
                    await DisplayAlert("Error", "Branch Not Valid", "ok");
                    cmbBranch.Focus();
                }

                else if (string.IsNullOrEmpty(cmbBranch.Text) || cmbBranch.SelectedItem == null)
                {
                    await DisplayAlert("Error", "Required Branch", "ok");
                    cmbBranch.Focus();
                }
                else if (string.IsNullOrEmpty(etrPhone.Text) || !etrPhone.Text.Length.Equals(10))
                {
                    await DisplayAlert("Error", "Required Valid Mobile Number", "ok");
                    etrPhone.Focus();
                }
                else if (string.IsNullOrEmpty(etrPassword.Text) || string.IsNullOrEmpty(etrConfirm.Text))
                {
                    await DisplayAlert("Error", "Required Password", "ok");
                    etrPassword.Focus();
                }
                else if (!etrPassword.Text.Equals(etrConfirm.Text))
                {
                    await DisplayAlert("Error", "Password did not match", "ok");
                    etrConfirm.Focus();
                }
                else
                {

                    // Connectivity is checked again here because it may have changed since the
                    // page appeared.
                    Connection = IsBlogReachableAndRunning();
                    if (Connection)
                    {
                        await Navigation.PushPopupAsync(new Indicator(ind));

                        // Each value is escaped for the query; Location is the text before the
                        // first '-' of the chosen entry, so an entry "A1-North" sends "A1". The
                        // confirm password is sent, which equals the password by this point.
                        String strUri = Uri.EscapeDataString(etrPhone.Text) + "&Name=" + Uri.EscapeDataString(etrName.Text ?? "") + "&Pass="
                        + Uri.EscapeDataString(etrConfirm.Text) + "&hint=" + Uri.EscapeDataString(etrHint.Text ?? "") + "&Location=" + Uri.EscapeDataString(cmbBranch.SelectedItem.ToString().Split('-')[0]);
                        var result = "";
                        try
                        {
                            result = await client.GetStringAsync(url + strsend + strUri);
                        }
                        catch (HttpRequestException ex)
                        {
                            // On a failed request the busy popup is closed and the Network page is
                            // pushed with the error text.
                            try
                            {
                                await PopupNavigation.Instance.PopAsync();
                            }
                            catch (Exception ea1)
                            {

                            }

                            await Navigation.PushAsync(new Network(ex.Message));
                        }
                        await PopupNavigation.Instance.PopAsync();
                        // Quote characters are stripped from the reply, so a body of "\"Done\"" is
                        // shown as Done.
                        var message = result.ToString().Replace("\"", string.Empty);
                        await DisplayAlert("Register", message, "Ok");

                        // After the alert is dismissed the registration page is taken off the
                        // navigation stack.
                        Navigation.RemovePage(this);

                    }
                }


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Clears the text entries only; the branch box and the picture keep their values.
        /// </summary>
        private void BtnReset_Clicked(object sender, EventArgs e)
        {
            etrPassword.Text = "";
            etrName.Text = "";
            etrHint.Text = "";
            etrConfirm.Text = "";
            etrPhone.Text = "";
        }

        private void CmbBranch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The branch list stays null if it failed to load; typing then offers nothing.
            if (Objloc == null)
                return;
            // Matches, ignoring case, the text after the first '-' of each entry against the typed
            // prefix, so typing "no" keeps "A1-North"; an entry with no '-' would make the index
            // [1] throw.
            cmbBranch.ItemsSource = Objloc.Where(a => a.Data.Split('-')[1].ToLower().StartsWith(cmbBranch.Text.ToLower())).Select(a => a.Data).ToList();
        }

        private void CmbBranch_Unfocused(object sender, FocusEventArgs e)
        {
            // A box left without typing holds no text, which is no branch either.
            if (cmbBranch.Text != null && cmbBranch.Text.Any(c => c.Equals('-')))
            {
                // Only the presence of a '-' is checked, so any typed text containing one counts
                // as a valid branch.
                cmbBranch.ErrorText = "";
                validBranch = true;
            }
            else
            {
                cmbBranch.ErrorText = "This is not valid branch ";
                validBranch = false;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The two options are matched by their exact labels below; Cancel or any other
                // result returns without changes.
                string action = await DisplayActionSheet("Profile Image", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }
                    // Camera and storage permissions are requested only when not already granted,
                    // and the capture is attempted whatever the answer.
                    var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                    var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                    if (cameraStatus != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);

                    }
                    if (storageStatus != PermissionStatus.Granted)
                    {

                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    }

                    await CrossMedia.Current.Initialize();

                    // Small photo size keeps the stored bytes small; cropping is offered on
                    // capture only.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        AllowCropping = true
                    });
                    if (file != null)
                    {
                        // The image source opens a fresh stream from the file each time it is
                        // read.
                        dp.Source = ImageSource.FromStream(() => file.GetStream());
                        string fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sqlite1.db3");
                        con = new SQLiteConnection(fullPath, true);
                        Model.ProfileDP profileDP = new Model.ProfileDP();
                        // The whole photo stream is copied into a new row; earlier rows are kept,
                        // and OnAppearing shows the last one.
                        profileDP.GetImage = new byte[file.GetStream().Length];
                        file.GetStream().Read(profileDP.GetImage, 0, (int)file.GetStream().Length);
                        con.Insert(profileDP);
                    }
                    else
                    {
                        return;
                    }

                }

                else if (action == "Choose Existing")
                {
                    // The same support check as the camera path, here done before Initialize
                    // rather than after.
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }
                    await CrossMedia.Current.Initialize();

                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                    });
                    if (file != null)
                    {
                        dp.Source = ImageSource.FromStream(() => file.GetStream());

                        string fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sqlite1.db3");
                        con = new SQLiteConnection(fullPath, true);
                        Model.ProfileDP profileDP = new Model.ProfileDP();
                        // Same storage step as the camera path, so a picked photo also becomes the
                        // newest row.
                        profileDP.GetImage = new byte[file.GetStream().Length];
                        file.GetStream().Read(profileDP.GetImage, 0, (int)file.GetStream().Length);
                        con.Insert(profileDP);

                    }
                    else
                    {
                        return;
                    }
                }

                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any failure while choosing, capturing or saving the photo is shown to the user
                // as its message.
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }
    }

}
