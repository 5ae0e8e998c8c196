/*
 * Shows two date-ranged shipment reports, delivery and RTO, on separate tabs. Each tab loads a
 * JSON list of DeliveryReportData from a web service, using the base address and user name read
 * from application properties in the constructor. An appearing handler checks connectivity, builds
 * a query from that tab's own pair of date pickers, and shows a loading popup while it downloads.
 * It then binds the rows to the tab's list view and count label and closes the popup. The tapped
 * handlers reject a from date that falls after the to date, then rerun the matching handler.
 */
using Android.Widget;
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReport : TabbedPage
    {
        /// <summary>
        /// Each fragment ends with its first parameter name, so the formatted from date is appended
        /// directly after it.
        /// </summary>
        const string strdelivery = "getDeliveryReport?FromDate=";
        const string strrtoreport = "getRTOReport?FromDate=";
        /// <summary>
        /// For each tab, a load replaces both the plain list from deserialization and the
        /// observable copy bound to the list view.
        /// </summary>
        List<DeliveryReportData> lstReport;
        ObservableCollection<DeliveryReportData> objReport;
        List<DeliveryReportData> lstRTO;
        ObservableCollection<DeliveryReportData> objRTO;
        string ind = "Data Loading...";
        string url = "";
        string username = "";
        bool Connetion = false;
        /// <summary>
        /// One client per tab, created with the page and reused by every reload of that tab.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        private readonly HttpClient clientRTO = new HttpClient();
        string message = "Sorry, Data not found";
        ToastLength duration = ToastLength.Short;
        public DeliveryReport()
        {
            InitializeComponent();
            lstDeliveryReport.ItemTemplate = new DataTemplate(CreateDeliveryRowCell);
            NavigationPage.SetHasNavigationBar(this, false);
            // The indexer throws if the key was never stored, so both properties must be set
            // before this page is built.
            url = Application.Current.Properties["CompanyURL"] as string;
            username = Application.Current.Properties["lbluser"] as string;
        }
        /// <summary>
        /// Checks only whether the device reports a network connection; the server itself is not
        /// contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var isconnect = Plugin.Connectivity.CrossConnectivity.Current;
            if (!isconnect.IsConnected)
            {
                return false;
            }
            return true;
        }
        private async void Delivery_Appearing(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                // With the base URL prepended, this yields
                // "...FromDate=yyyy-MM-dd&Todate=yyyy-MM-dd&Username=name".
                string report = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                // The popup stays open until a later PopAsync, which the success path calls after
                // binding and the failure path calls before leaving.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data = "";
                try
                {
                    data = await client.GetStringAsync(url + strdelivery + report);
                }
                catch (Exception ex)
                {
                    // The pop is guarded separately so that a failure to close the popup still
                    // lets the error page open with the exception message.
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    // Returning here skips binding, so the list view keeps whatever rows it showed
                    // before.
                    return;
                }
                // The response is read as a JSON array; an empty array binds an empty list and a
                // count of 0.
                lstReport = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data);
                objReport = new ObservableCollection<DeliveryReportData>(lstReport);
                lstDeliveryReport.ItemsSource = objReport;
                // For 12 rows this reads "Total Count 12  Download".
                lblTotalDelivery.Text = "Total Count " + objReport.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // No request is made, and the current list stays as it was.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        /// <summary>
        /// Same flow as the delivery handler, using the RTO pickers, client, list view and count
        /// label.
        /// </summary>
        private async void RTO_Appearing(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string rto = Convert.ToDateTime(dpRTOFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpRTOToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data1 = "";
                try
                {
                    data1 = await clientRTO.GetStringAsync(url + strrtoreport + rto);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                lstRTO = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data1);
                objRTO = new ObservableCollection<DeliveryReportData>(lstRTO);
                lstRTOReport.ItemsSource = objRTO;
                CountAwb.Text = "Total Count " + objRTO.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// Equal dates pass; only a from date later than the to date is refused.
        /// </summary>
        private void Delivery_Tapped(object sender, EventArgs e)
        {

            DateTime fromDate = dpFromDate.Date;
            DateTime toDate = dpToDate.Date;
            if (fromDate > toDate)
            {
                DisplayAlert("Alert", " From date must  be Lesser than To date.", "OK");
                return;
            }
            // The handler ignores its arguments, so nulls are fine; the call returns at its first
            // await while the load carries on.
            Delivery_Appearing(null, null);

        }

        private void RTO_Tapped(object sender, EventArgs e)
        {

            DateTime fromDate = dpRTOFromDate.Date;
            DateTime toDate = dpRTOToDate.Date;
            if (fromDate > toDate)
            {
                DisplayAlert("Alert", " From date must  be Lesser than To date.", "OK");
                return;
            }
            RTO_Appearing(null, null);

        }

        /// <summary>
        /// The DataTemplate calls this once per row. A fresh name scope per cell lets every row
        /// register the same four label names without clashing.
        /// </summary>
        private static ViewCell CreateDeliveryRowCell()
        {
            var cell = new ViewCell();
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);

            var grid = new Grid();
            // Star widths sum to 38, so the Consignee column gets 5/38 of the row width. The order
            // here must match the column indexes passed to CreateReportLabel.
            foreach (var width in new[] { 3, 3, 5, 3, 2, 1, 2, 2, 2, 3, 3, 1, 2, 3, 3 })
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });

            // These four are kept in variables so they can be registered by name before they are
            // added to the grid.
            var lblDest = CreateReportLabel("Destination", 3);
            var lblmode = CreateReportLabel("Mode", 4);
            var lblDrsDate = CreateReportLabel("DRSDate", 9);
            var lblDeliveryDate = CreateReportLabel("DelvDate", 10);

            RegisterReportLabel(nameScope, "lblDest", lblDest);
            RegisterReportLabel(nameScope, "lblmode", lblmode);
            RegisterReportLabel(nameScope, "lblDrsDate", lblDrsDate);
            RegisterReportLabel(nameScope, "lblDeliveryDate", lblDeliveryDate);

            grid.Children.Add(CreateReportLabel("AWBNumber", 0));
            grid.Children.Add(CreateReportLabel("BookDate", 1));
            grid.Children.Add(CreateReportLabel("Consignee", 2));
            grid.Children.Add(lblDest);
            grid.Children.Add(lblmode);
            grid.Children.Add(CreateReportLabel("Qty", 5));
            grid.Children.Add(CreateReportLabel("ActualWt", 6));
            grid.Children.Add(CreateReportLabel("Volwt", 7));
            grid.Children.Add(CreateReportLabel("Amount", 8));
            grid.Children.Add(lblDrsDate);
            grid.Children.Add(lblDeliveryDate);
            grid.Children.Add(CreateReportLabel("Sign", 11));
            grid.Children.Add(CreateReportLabel("Stamp", 12));
            grid.Children.Add(CreateReportLabel("RecvName", 13));
            grid.Children.Add(CreateReportLabel("Remark", 14));

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Registers the label in the cell's own scope. StyleId is set to the same name only when
        /// it is unset, so an existing StyleId is kept.
        /// </summary>
        private static void RegisterReportLabel(Xamarin.Forms.Internals.NameScope nameScope, string name, Label label)
        {
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName(name, label);
            if (label.StyleId == null)
                label.StyleId = name;
        }

        /// <summary>
        /// The path binds against the cell's BindingContext, which is the row's DeliveryReportData.
        /// Every label shares this colour, alignment and small named font size.
        /// </summary>
        private static Label CreateReportLabel(string path, int column)
        {
            var label = new Label
            {
                TextColor = Color.FromHex("#2E328D"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            label.SetBinding(Label.TextProperty, path);
            Grid.SetColumn(label, column);
            return label;
        }
    }
}
