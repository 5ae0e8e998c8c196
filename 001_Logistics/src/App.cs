/*
 * Builds the Xamarin.Forms application and chooses its first page when it is constructed. A
 * non-empty "CompanyURL" in the saved application properties counts as registered. A registered
 * user lands on the dashboard while the notification manager reports active notifications, and
 * otherwise on the flash page, which receives the installed version name. Without that property,
 * the registration page opens.
 */
using Android.App;
using Android.Content.PM;
using Android.Service.Notification;
using System;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Logistics
{
    public partial class App : Application
    {

        private NotificationManager manager1;
        private bool notification = false;

        /// <summary>
        /// Path of the SQLite file under the local application data folder, recomputed on every
        /// read of the property.
        /// </summary>
        public static string DatabasePath => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sqlite1.db3");



        public App(bool shallNavigate,NotificationManager manager)
        {
            InitializeComponent();
            notification = shallNavigate;
            manager1 = manager;
            PackageInfo pInfo = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0);
            String version = pInfo.VersionName;
            // The ContainsKey test must run first, because indexing the properties dictionary with
            // a missing key throws.
            if (Application.Current.Properties.ContainsKey("CompanyURL") && !(Application.Current.Properties["CompanyURL"].ToString().Equals("")))
            {
                StatusBarNotification[] status = manager.GetActiveNotifications();
                if (status.Length > 0)
                {
                    MainPage = new NavigationPage(new Dashboard(manager));
                }
                else
                {
                    MainPage = new NavigationPage(new Flash(version));
                }
            }
            else
            {
                MainPage = new NavigationPage(new Register());
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }
    }
}
