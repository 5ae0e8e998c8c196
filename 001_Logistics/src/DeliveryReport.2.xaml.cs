using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Android.Provider.Settings;
using Android.Provider;
using System.Net.Http.Headers;
using System.Net.Http;
using Xfx;
using System.Xml.Linq;
using System.Net;
using System.Security;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using static Logistics.DatabaseModel;
using static Logistics.pickupForms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;


namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReport : TabbedPage
    {


        public DeliveryReport()
        {
            InitializeComponent();

        }

        private void Delivery_Tapped(object sender, EventArgs e)
        {

            DateTime fromDate = dpFromDate.Date;
            DateTime toDate = dpToDate.Date;
            // Equal From and To dates are allowed and give a one-day range. The alert is not
            // awaited, so return is what stops the load.
            if (fromDate > toDate)
            {
                DisplayAlert("Alert", " From date must  be Lesser than To date.", "OK");
                return;
            }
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

        List<Logistics.Model.Delivery> Delivery = new List<Logistics.Model.Delivery>();

        /// <summary>
        /// Loads the delivered shipments for the chosen range. It runs when the tab appears and
        /// again from Delivery_Tapped with null arguments, so it must not use sender or e.
        /// </summary>
        private void Delivery_Appearing(object sender, EventArgs e)
        {
            // The end bound is moved to midnight of the next day so the whole To day is included.
            // For example, a To date of the 5th is sent as the 6th at 00:00.
            DateTime toDate = dpToDate.Date.AddDays(1);

            DateTime fromDate = dpFromDate.Date;
            String xxmlstr = "";

            xxmlstr = xxmlstr + "<FetchShippmentDlvDtlsParams " +
            "xmlns=\"http://tempuri.org/\">" +
            "<UserName>" + SecurityElement.Escape(CondVar.UserName) + "</UserName>" +
            "<CustomerID>" + CondVar.CustomerID + "</CustomerID>" +
            "<StDlvDate>" + fromDate + "</StDlvDate>" +

            "<EdDlvDate>" + toDate + "</EdDlvDate>" +
            "</FetchShippmentDlvDtlsParams>";


            // The same list instance is reused and cleared on every load, so rows from an earlier
            // range or page never mix with new ones.
            Delivery.Clear();
            Boolean checkloop = true;
            // This is shown when the response carries neither AwbCount nor NotificationCount.
            String strAwbcount = "0";
            while (checkloop)
            {
                // The whole parameter document travels in the query string, so it is escaped as
                // one data value.
                String URL = APIUrl.DLV_REPORT_LIVE + "?xmlstr=" + System.Uri.EscapeDataString(xxmlstr);
                HttpClient client = new HttpClient();
                // Responses larger than 256000 bytes make the read fail instead of being
                // truncated.
                client.MaxResponseContentBufferSize = 256000;
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                client.DefaultRequestHeaders.Add("Authorization", CondVar.WEBAPIKEY);

                var response = client.GetAsync(URL);
                String xml = response.Result.Content.ReadAsStringAsync().Result;

                // Entities are decoded before parsing, so element markup that arrives
                // entity-encoded becomes real elements that Descendants can find.
                String decodSTR = WebUtility.HtmlDecode(xml);

                XDocument xdocument = XDocument.Parse(decodSTR);
                if (xdocument.Descendants("AwbCount").Count() > 0)
                {
                    strAwbcount = xdocument.Descendants("AwbCount").FirstOrDefault().Value;
                }

                // This check comes after AwbCount, so when both are present NotificationCount
                // wins.
                if (xdocument.Descendants("NotificationCount").Count() > 0)
                {

                    strAwbcount = xdocument.Descendants("NotificationCount").FirstOrDefault().Value;
                }

                // A response with AllowFlags is treated as a paging signal and none of its rows
                // are read. Only the value "Next" requests another round, and any other value ends
                // the loop.
                if (xdocument.Descendants("AllowFlags").Count() > 0)
                {
                    String AllowFlag = xdocument.Descendants("AllowFlags").FirstOrDefault().Value;

                    if (AllowFlag == "Next")
                    {
                        xxmlstr = xxmlstr + "<FetchShippmentDlvDtlsParams " +
                           "xmlns=\"http://tempuri.org/\">" +
                           "<UserName>" + SecurityElement.Escape(CondVar.UserName) + "</UserName>" +
                           "<CustomerID>" + CondVar.CustomerID + "</CustomerID>" +
                           "<StDlvDate>" + fromDate + "</StDlvDate>" +
                           "<EdDlvDate>" + toDate + "</EdDlvDate>" +
                           "</FetchShippmentDlvDtlsParams>";

                        checkloop = true;
                    }
                    else
                    {
                        checkloop = false;
                    }
                }
                else
                {
                    // Rows are read only from a response without AllowFlags, and reading them
                    // always ends the loop.
                    IEnumerable<XElement> Roots = xdocument.Descendants("ShippmentDlvDtls");

                    foreach (XElement rt in Roots)
                    {
                        // Element names are matched exactly, including case, and a missing element
                        // throws on .Value. The two services spell some names differently, for
                        // example paymentmodeSP here and paymentmodesp in the RTO feed.
                        Delivery.Add(new Logistics.Model.Delivery
                        {
                            AWBNo = rt.Element("awbno").Value,
                            BookDate = String.IsNullOrEmpty(rt.Element("awbbookingdate").Value) ? "" : DateTime.Parse(rt.Element("awbbookingdate").Value).ToString("dd'-'MMM'-'yy hh':'mm"),
                            Consignee = rt.Element("consignee").Value,
                            Destination = rt.Element("destination").Value,
                            ProductMode = rt.Element("productmode").Value,
                            GrossWt = rt.Element("grosswt").Value,
                            ActualWt = String.IsNullOrEmpty(rt.Element("dimunits").Value) ? rt.Element("actualwt").Value : rt.Element("actualwt").Value + "(" + rt.Element("dimensionunit").Value + ")",
                            VolWt = String.IsNullOrEmpty(rt.Element("dimunits").Value) ? rt.Element("volwt").Value : rt.Element("volwt").Value + "(" + rt.Element("dimensionunit").Value + ")",
                            Pcs = rt.Element("pcs").Value,
                            PymtMode = rt.Element("paymentmodeSP").Value,
                            DlvDate = String.IsNullOrEmpty(rt.Element("awbdeliverydate").Value) ? "" : DateTime.Parse(rt.Element("awbdeliverydate").Value).ToString("dd'-'MMM'-'yy hh':'mm"),
                            DlvFile = rt.Element("customerdodlvdocfile").Value,
                            DRSDate = String.IsNullOrEmpty(rt.Element("drssheetgendatetime").Value) ? "" : DateTime.Parse(rt.Element("drssheetgendatetime").Value).ToString("dd'-'MMM'-'yy hh':'mm"),
                            Logo = String.IsNullOrEmpty(rt.Element("clientlogoimg").Value) ? rt.Element("deptlogoimg").Value : rt.Element("clientlogoimg").Value + ", " + rt.Element("deptlogoimg").Value,
                            Status = rt.Element("awbStatusType").Value,
                            Receiver = rt.Element("dlvreceivername").Value,
                            Remark = rt.Element("dlvremarks").Value,
                            StatusDate = String.IsNullOrEmpty(rt.Element("awbstatusdatetime").Value) ? "" : DateTime.Parse(rt.Element("awbstatusdatetime").Value).ToString("dd'-'MMM'-'yy hh':'mm")
                        });
                    }
                    checkloop = false;
                }
            }

            // ItemsSource is assigned after the loop finishes, so the list shows the complete
            // result at once.
            lstDeliveryReport.ItemsSource = Delivery;

            // The count comes from the service, not from the number of rows in the list.
            lblTotalDelivery.Text = "Count : " + strAwbcount;
        }

        List<Logistics.Model.Delivery> RTOPending = new List<Logistics.Model.Delivery>();
        /// <summary>
        /// This mirrors Delivery_Appearing for the RTO/pending feed. The parameter element is
        /// Username rather than UserName, and the rows come from ShippmentRtoPending.
        /// </summary>
        private void RTO_Appearing(object sender, EventArgs e)
        {

            // The end bound is midnight after the To date, which makes it exclusive and keeps the
            // last day inside the range.
            DateTime toDate = dpRTOToDate.Date.AddDays(1);
            DateTime fromDate = dpRTOFromDate.Date;
            String xxmlstr = "";

            xxmlstr = xxmlstr + "<ShippmentRtoPendingParams " +
            "xmlns=\"http://tempuri.org/\">" +
            "<Username>" + SecurityElement.Escape(CondVar.UserName) + "</Username>" +
            "<CustomerID>" + CondVar.CustomerID + "</CustomerID>" +
            "<StDlvDate>" + fromDate + "</StDlvDate>" +
            "<EdDlvDate>" + toDate + "</EdDlvDate>" +
            "</ShippmentRtoPendingParams>";


            RTOPending.Clear();

            Boolean checkloop = true;
            String strAwbcount = "0";
            while (checkloop)
            {
                String URL = APIUrl.RTO_PENDING_LIVE + "?xmlstr=" + System.Uri.EscapeDataString(xxmlstr);
                HttpClient client = new HttpClient();
                client.MaxResponseContentBufferSize = 256000;
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                client.DefaultRequestHeaders.Add("Authorization", CondVar.WEBAPIKEY);

                var response = client.GetAsync(URL);
                String xml = response.Result.Content.ReadAsStringAsync().Result;

                String decodSTR = WebUtility.HtmlDecode(xml);

                XDocument xdocument = XDocument.Parse(decodSTR);


                // If both AwbCount and NotificationCount are present, NotificationCount overwrites
                // AwbCount below.
                if (xdocument.Descendants("AwbCount").Count() > 0)
                {
                    strAwbcount = xdocument.Descendants("AwbCount").FirstOrDefault().Value;
                }

                if (xdocument.Descendants("NotificationCount").Count() > 0)
                {

                    strAwbcount = xdocument.Descendants("NotificationCount").FirstOrDefault().Value;
                }

                // An AllowFlags response carries no rows here either. Only "Next" continues the
                // loop.
                if (xdocument.Descendants("AllowFlags").Count() > 0)
                {
                    String AllowFlag = xdocument.Descendants("AllowFlags").FirstOrDefault().Value;

                    if (AllowFlag == "Next")
                    {
                        xxmlstr = xxmlstr + "<ShippmentRtoPendingParams " +
                        "xmlns=\"http://tempuri.org/\">" +
                        "<Username>" + SecurityElement.Escape(CondVar.UserName) + "</Username>" +
                        "<CustomerID>" + CondVar.CustomerID + "</CustomerID>" +
                        "<StDlvDate>" + fromDate + "</StDlvDate>" +
                        "<EdDlvDate>" + toDate + "</EdDlvDate>" +
                        "</ShippmentRtoPendingParams>";

                        checkloop = true;
                    }
                    else
                    {
                        checkloop = false;
                    }
                }
                else
                {
                    IEnumerable<XElement> Roots = xdocument.Descendants("ShippmentRtoPending");

                    foreach (XElement rt in Roots)
                    {
                        // This fills only the fields the RTO table binds. DlvDate, DlvFile, Logo,
                        // Receiver and Remark stay unset, so the Remark column is empty.
                        RTOPending.Add(new Logistics.Model.Delivery
                        {
                            AWBNo = rt.Element("awbno").Value,
                            BookDate = String.IsNullOrEmpty(rt.Element("awbbookingdate").Value) ? "" : DateTime.Parse(rt.Element("awbbookingdate").Value).ToString("dd'-'MMM'-'yy hh':'mm"),
                            Consignee = rt.Element("consignee").Value,
                            Destination = rt.Element("destination").Value,
                            ProductMode = rt.Element("productmode").Value,
                            GrossWt = rt.Element("grosswt").Value,
                            ActualWt = String.IsNullOrEmpty(rt.Element("dimunits").Value) ? rt.Element("actualwt").Value : rt.Element("actualwt").Value + "(" + rt.Element("dimensionunit").Value + ")",
                            VolWt = String.IsNullOrEmpty(rt.Element("dimunits").Value) ? rt.Element("volwt").Value : rt.Element("volwt").Value + "(" + rt.Element("dimensionunit").Value + ")",
                            Pcs = rt.Element("pcs").Value,
                            PymtMode = rt.Element("paymentmodesp").Value,
                            DRSDate = String.IsNullOrEmpty(rt.Element("drssheetgendatetime").Value) ? "" : DateTime.Parse(rt.Element("drssheetgendatetime").Value).ToString("dd'-'MMM'-'yy hh':'mm"),
                            Status = rt.Element("awbstatustype").Value,
                            StatusDate = String.IsNullOrEmpty(rt.Element("awbstatusdatetime").Value) ? "" : DateTime.Parse(rt.Element("awbstatusdatetime").Value).ToString("dd'-'MMM'-'yy hh':'mm")
                        });
                    }
                    checkloop = false;
                }
            }


            lstRTOReport.ItemsSource = RTOPending;

            // The count is the service's figure and is not derived from RTOPending.Count.
            CountAwb.Text = "Count : " + strAwbcount;
        }
    }
}
