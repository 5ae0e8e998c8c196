/*
 * Builds the app's side menu page: a nested view model supplies a fixed list of menu entries, and
 * the constructor fills the user label, company logo and profile picture. The label and logo read
 * values from Application.Current.Properties. The picture comes from the newest ProfileDP row in a
 * local SQLite file. The ListView field is public, giving outside code access to the menu list.
 */
using Logistics.Model;
using SQLite;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeMaster : ContentPage
    {
        public ListView ListView;
        SQLiteConnection con;
        public HomeMaster()
        {
            InitializeComponent();

            BindingContext = new HomeMasterViewModel();
            ListView = MenuItemsListView;
            // Both keys must already exist in Properties, because these lookups run outside the
            // try, so a missing key fails the whole constructor.
            Username.Text = Application.Current.Properties["lbluser"] as string + " (" + Application.Current.Properties["Name"] + ")";
            // The stored base URL has Getlogo appended, and the resulting string converts
            // implicitly to an image source.
            CompanyLogo.Source = Application.Current.Properties["CompanyURL"] + "Getlogo";
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sqlite1.db3");
                con = new SQLiteConnection(path, storeDateTimeAsTicks: true);
                // CreateTable keeps an existing table and its rows, so building the page again
                // does not wipe saved profiles.
                con.CreateTable<ProfileDP>();

                ProfileDP dp = new ProfileDP();
                try
                {
                    // Reads every row and keeps the last in list order; if the read throws, dp
                    // stays the empty ProfileDP made above.
                    dp = con.Table<ProfileDP>().ToList().LastOrDefault<ProfileDP>();
                }
                catch (Exception ex)
                {
                    DisplayAlert("Error", ex.Message, "OK");
                }
                if (dp.GetImage != null)
                {
                    MemoryStream ms = new MemoryStream(dp.GetImage);
                    // The lambda hands back the same MemoryStream each time the image source
                    // requests a stream.
                    this.dp.Source = ImageSource.FromStream(() => ms);
                }
            }
            catch (Exception ex)
            {

            }

        }

        class HomeMasterViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<HomeMenuItem> MenuItems { get; set; }

            public HomeMasterViewModel()
            {
                // Entries 3, 4 and 5 leave TargetType unset, unlike the other four.
                MenuItems = new ObservableCollection<HomeMenuItem>(new[]
                {
                    new HomeMenuItem {Id = 0, Icon="EditProfile.png", Title = "My Profile", TargetType=typeof(UserRegister)},
                        new HomeMenuItem {Id = 1, Icon="PasswordReset.png", Title = "Reset MPIN", TargetType=typeof(CreateMPIN)},
                        new HomeMenuItem {Id = 2, Icon="Reset.png", Title = "Settings", TargetType=typeof(Settings)},
                        new HomeMenuItem {Id = 3, Icon="Share.png", Title = "Share TrackerEx"},
                        new HomeMenuItem {Id = 4, Icon="Android.png", Title = "Upgrade"},
                        new HomeMenuItem {Id = 5, Icon="Info.png", Title = "App Info"},
                        new HomeMenuItem {Id = 6, Icon="Logout.png", Title = "Sign Out", TargetType=typeof(Login)}
                });
            }

            #region INotifyPropertyChanged Implementation

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// CallerMemberName fills propertyName with the calling member's name when no argument
            /// is passed.
            /// </summary>
            void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged == null)
                    return;

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }
    }
}
