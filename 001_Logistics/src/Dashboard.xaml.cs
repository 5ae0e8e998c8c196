/*
 * Each time the page appears, it takes a snapshot of the active status-bar notifications from the
 * NotificationManager handed to the constructor. It copies each one's title and text into the list
 * and then cancels them all, so a later visit shows only notifications posted since.
 */
using Android.App;
using Android.OS;
using Android.Service.Notification;
using Logistics.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : ContentPage
    {
        private NotificationManager _notificationManager;

        public Dashboard(NotificationManager notificationManager)
        {
            InitializeComponent();
            _notificationManager = notificationManager;
            this.Title = "Notifications";
        }

        protected override void OnAppearing()
        {
            try
            {
                StatusBarNotification[] activeNotifications = _notificationManager.GetActiveNotifications();
                List<NoticeData> notificationData = new List<NoticeData>();

                foreach (StatusBarNotification activeNotification in activeNotifications)
                {
                    NoticeData data = new NoticeData();
                    // These are the standard Android title and text extra keys; ?. leaves a
                    // missing extra as null instead of throwing.
                    data.Title = activeNotification.Notification.Extras.Get("android.title")?.ToString();
                    data.Message = activeNotification.Notification.Extras.Get("android.text")?.ToString();
                    notificationData.Add(data);

                }
                lstNotification.ItemsSource = notificationData;
                // This runs after binding, so the snapshot is kept on screen even though the
                // notifications leave the status bar.
                _notificationManager.CancelAll();

            }
            catch (Exception)
            {
            }   
            // This still runs after a caught exception, which leaves the list's previous items in
            // place.
            base.OnAppearing();
        }
    }
}
