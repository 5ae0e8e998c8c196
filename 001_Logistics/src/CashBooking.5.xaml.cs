using System.Net.Http;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Dynamic;
using Xamarin.Forms;
using Logistics.ViewModel;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Media;

namespace Logistics
{
    public partial class CashBooking : ContentPage
    {
        /// <summary>
        /// Loads the page's XAML, then looks up each named element. A lookup returns null if the
        /// markup has no element with that name or it has a different type, so these names and
        /// types must stay in step with the XAML.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof (global::Logistics.CashBooking));
            lblManual = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblManual");
            switchawbno = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Switch>(this, "switchawbno");
            stlAwbno = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stlAwbno");
            lblAwbNo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblAwbNo");
            etrAwbNo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrAwbNo");
            lblBookDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblBookDate");
            dpBookDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.DatePicker>(this, "dpBookDate");
            Consignor = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "Consignor");
            etrConsignor = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::dotMorten.Xamarin.Forms.AutoSuggestBox>(this, "etrConsignor");
            Shipper = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "Shipper");
            etrShipper = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrShipper");
            lblConsignee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblConsignee");
            etrConsignee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrConsignee");
            lblConsigneePhone = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblConsigneePhone");
            etrPhone = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrPhone");
            lblMode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblMode");
            etrMode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::dotMorten.Xamarin.Forms.AutoSuggestBox>(this, "etrMode");
            lblDestination = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblDestination");
            etrDest = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::dotMorten.Xamarin.Forms.AutoSuggestBox>(this, "etrDest");
            lblPinCode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblPinCode");
            etrPinCode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrPinCode");
            lblPcs = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblPcs");
            etrPcs = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrPcs");
            lblActualwt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblActualwt");
            etrActualwt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrActualwt");
            lblVolWt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblVolWt");
            etrVolWt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "etrVolWt");
            btnpmt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnpmt");
            imgInvoice = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imgInvoice");
            lstInvoice = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::HorizontalList.HorizontalList>(this, "lstInvoice");
            imgKYC = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imgKYC");
            lstKYCList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::HorizontalList.HorizontalList>(this, "lstKYCList");
            btnCashBooking = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnCashBooking");
            btnCashBookingReset = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnCashBookingReset");
        }

        private DataTemplate CreateInvoiceItemTemplate()
        {
            // The factory runs once for each item the invoice list shows. Each item gets its own
            // tap recognizer and image, so no control is shared between items.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The tap passes the item's "ImageID" as its command parameter. The handler can
                // use it to tell which invoice was tapped. If an item has no such property, the
                // binding leaves the parameter null.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ImageID");
                tapGesture.Tapped += InvoiceImageClick_Tapped;

                var image = new Image();
                // The image source comes from the item's "invoiceImg" property, but the KYC
                // template reads "imagesrc". The two lists therefore expect different item shapes,
                // and these names must match the item classes.
                image.SetBinding(Image.SourceProperty, "invoiceImg");

                var stack = new StackLayout
                {
                    WidthRequest = 60,
                    Margin = new Thickness(5, 2, 5, 2)
                };
                // The tap recognizer is attached to the stack, not the image, so a tap anywhere in
                // the 60-wide cell counts, including the margin area around a small image.
                stack.GestureRecognizers.Add(tapGesture);
                stack.Children.Add(image);

                // The ContentView sets each cell to a height of 200. The width comes from the
                // inner stack's 60 plus 5 on each side, so each cell takes up about 70 across.
                return new ContentView
                {
                    HeightRequest = 200,
                    Content = stack
                };
            });
        }

        private DataTemplate CreateKYCItemTemplate()
        {
            // This matches the invoice template except for the image property it binds and the tap
            // handler it uses. A layout change made to one template has to be copied to the other
            // by hand.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ImageID");
                // KYC taps go to their own handler, which gets this item's "ImageID", so invoice
                // and KYC images are told apart by the handler rather than by the parameter alone.
                tapGesture.Tapped += KYCImageClick_Tapped;

                var image = new Image();
                image.SetBinding(Image.SourceProperty, "imagesrc");

                var stack = new StackLayout
                {
                    WidthRequest = 60,
                    Margin = new Thickness(5, 2, 5, 2)
                };
                stack.GestureRecognizers.Add(tapGesture);
                stack.Children.Add(image);

                return new ContentView
                {
                    HeightRequest = 200,
                    Content = stack
                };
            });
        }
    }
}
