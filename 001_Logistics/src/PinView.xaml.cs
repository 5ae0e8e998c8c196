using Android.Content;
using Android.Widget;
using FormsPinView.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinView : ContentPage
    {
        public PinView()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // The PIN is read on every appearance, so a value saved while this page was away is
            // picked up when it shows again.
            string targetPin = Application.Current.Properties["MPIN"] as string;
            // A typed PIN passes only when its characters match the saved PIN one for one, in
            // order.
            // A wrong PIN is reported through validator.
            pinid.Validator = (arg) => { bool yes = targetPin.ToCharArray().SequenceEqual(arg); if (!yes) validator(arg, yes); return yes; };
            base.OnAppearing();
        }
        protected void validator(IList<char> pin, bool yes)
        {
            Context context = Android.App.Application.Context;
            Toast.MakeText(context, "Incorrect MPIN..", ToastLength.Short).Show();
        }
        private void Pinid_Success(object sender, EventArgs e)
        {

            Navigation.PushAsync(new Home());
        }
    }
}
