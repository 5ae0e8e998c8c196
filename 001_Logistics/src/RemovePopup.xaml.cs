/*
 * Lets the user confirm or cancel removing one AWB entry from a pending-manifest list owned by the
 * calling page. The constructor keeps references to that page's list view, count label, collection
 * and weight label, so removing an entry here changes the caller's screen directly. Either button
 * closes the popup.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Logistics.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemovePopup : PopupPage
    {
         ListView lstdata = new ListView();
        Label lblcount = new Label();
        ObservableCollection<PendingManifestData> objdata = new ObservableCollection<PendingManifestData>();
        Label wt;
        public RemovePopup(string awb,ListView lst,Label count, ObservableCollection<PendingManifestData> objManifest, Label ActualWt)
        {
            InitializeComponent();
            lblAwbno.Text = awb ;
            lstdata = lst;
            lblcount = count;
            objdata = objManifest;
            wt = ActualWt;
        }

        void BtnRemove_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Android.Content.Context context = Android.App.Application.Context;
                string text = "Removed Successfully";
                Android.Widget.ToastLength duration = Android.Widget.ToastLength.Short;


                // Only the first entry whose AwbNo matches the shown AWB is taken.
                foreach (PendingManifestData values in objdata.Where(objdata => objdata.AwbNo.Equals(lblAwbno.Text)))
                {
                    objdata.Remove(values);
                    // Subtracts the removed entry's weight and keeps three decimals, e.g. "12.500"
                    // minus 2.25 gives "10.250"; text that is not a number throws and ends in the
                    // error alert.
                    wt.Text = (decimal.Parse(wt.Text) - values.AtualWt).ToString("###########0.000");
                    // Stops at once, because the collection was just changed while it was being
                    // enumerated.
                    break;
                }
                lstdata.ItemsSource = objdata;
                // Shows the number of entries left after the removal.
                lblcount.Text = objdata.Count.ToString();
                Android.Widget.Toast.MakeText(context, text, duration).Show();
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                // The popup stays open after an error, so the user can retry or cancel.
                DisplayAlert("Error", ex.Message, "ok");
            }

        }

        void BtnCancelRemove_Clicked(System.Object sender, System.EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

       
    }
}
