/*
 * Serves as a menu page without a navigation bar, pushing a new animated booking or delivery
 * report page for each tap.
 */
using System;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Report : ContentPage
    {
        public Report()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        private void BookingReport_Tapped(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the animation ends.
            Navigation.PushAsync(new BookingReport(), true);
        }
        private void DeliveryReport_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DeliveryReport(), true);
        }
    }
}
