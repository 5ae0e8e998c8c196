/*
 * Declares an Android notification listener service: the Service attribute registers it in the
 * generated manifest, and the intent filter names the notification listener action the system
 * binds to. OnCreate and OnDestroy only forward to the base class. The posted and removed
 * callbacks take no action, so each notification is left untouched.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Java.Interop;
using Logistics;
using Logistics.Model;
using System;
using System.Net.Http;
namespace Logistics
{
    [Service(Label = "Push2HttpService")]
    [IntentFilter(new String[] { "android.service.notification.NotificationListenerService" })]
    public class ZNotice : Android.Service.Notification.NotificationListenerService
    {
        string TAG = "SimpleName";
        public override void OnCreate()
        {
            base.OnCreate();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnNotificationPosted(Android.Service.Notification.StatusBarNotification sbn)
        {

        }

        public override void OnNotificationRemoved(Android.Service.Notification.StatusBarNotification sbn)
        {

        }
    }
}
