/*
 * Collects a consignment's payment details in a popup and writes them into the PopupData given to
 * the constructor. The tax rate is read from pdata.GST when the popup appears and shown in etrGST.
 * Each edit of the amount recomputes the tax and the total, and each edit of the received amount
 * recomputes the balance from that total. Saving checks the required fields, copies the entries
 * into pdata and closes the popup.
 */
using Logistics.Model;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Supplies the tax rate on display and receives every entered value on save.
        /// </summary>
        public PopupData pdata;
        public MyPopup(PopupData _pdata)
        {
            InitializeComponent();
            pdata = _pdata;
        }
        protected override void OnAppearing()
        {
            // An empty or missing rate is shown as "0".
            this.etrGST.Text = string.IsNullOrEmpty(pdata.GST)?"0": pdata.GST;
        }
        void EtrAmt_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (!this.etrGST.Text.Equals("") && !this.etrAmt.Text.Equals(""))
            {
                try
                {
                    decimal GSTAmount = 0;
                    decimal amt = decimal.Parse(this.etrAmt.Text);
                    // The rate comes from pdata.GST rather than etrGST, because etrGST is
                    // overwritten below with the tax amount instead of the rate. An empty rate
                    // counts as 0, as it is shown.
                    decimal gst = decimal.Parse(string.IsNullOrEmpty(pdata.GST) ? "0" : pdata.GST);

                    if (gst == 0M)
                    {
                        this.etrGST.Text = "0";

                        this.etrTotal.Text = amt.ToString();

                    }
                    else
                    {
                        // Example: amount 1000 at rate 18 gives 180, shown as "180.00", and a
                        // total of 1180.
                        this.etrGST.Text = (GSTAmount = (amt * gst / 100)).ToString("##0.00");

                        this.etrTotal.Text = ((decimal.Parse(this.etrAmt.Text)) + (GSTAmount)).ToString();

                    }
                }
                catch (Exception ex)
                {
                    // A parse failure, such as "12a", shows the exception message and leaves every
                    // field unchanged, since both parses run before any assignment.
                    DisplayAlert("Error", ex.Message, "ok");
                }
            }
        }
        void EtrReceivedAmt_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Matching text gives a zero balance without parsing. Otherwise a total of 1180 and a
            // received 1000 give "180.00", and overpaying 1200 gives "-20.00".
            if (this.etrReceivedAmt.Text.Equals(this.etrTotal.Text))
            {
                this.etrbalAmt.Text = "0";
            }
            else
            {
                try
                {
                    this.etrbalAmt.Text = (decimal.Parse(this.etrTotal.Text) - decimal.Parse(this.etrReceivedAmt.Text)).ToString("##0.00");
                }
                catch (Exception ex)
                {
                    DisplayAlert("Error", ex.Message, "ok");
                }
            }
        }

        async void BtnPymtSave_Clicked(System.Object sender, System.EventArgs e)
        {
            // -1 means no payment mode has been picked yet.
            if(pPymtMode.SelectedIndex == -1)
            {
                await DisplayAlert("Error", "Select Payment Mode", "ok");
                pPymtMode.Focus();
                return;
            }
            // Fields are copied as each check passes, so an early return keeps the popup open with
            // pdata partly filled.
            pdata.PymntMode = pPymtMode.SelectedItem.ToString();
            if (string.IsNullOrWhiteSpace(etrAmt.Text))
            {
                await DisplayAlert("Error", "Enter Freight Amount", "ok");
                etrAmt.Focus();
                return;
            }
            pdata.FrightAmt = etrAmt.Text.ToString();
            pdata.TotalAmt = (etrTotal.Text.Equals("")?"0":etrTotal.Text.ToString());
            if (string.IsNullOrWhiteSpace(etrReceivedAmt.Text))
            {
                await DisplayAlert("Error", "Enter Recieved Amount", "ok");
                etrReceivedAmt.Focus();
                return;
            }
            pdata.RecvdAmt = etrReceivedAmt.Text.ToString();
            // Once the amount handler has run, etrGST holds the tax amount, not the rate.
            pdata.GSTAmt = etrGST.Text;
            pdata.PymntDate = Convert.ToDateTime(dpPaymtDate.Date).ToString("yyyy-MM-dd");
            pdata.Outstanding = (etrbalAmt.Text.Length < 1? "0": etrbalAmt.Text.ToString());
            if (string.IsNullOrWhiteSpace(etrRemark.Text))
            {
                pdata.Remark = "";
            }
            else
            {
                pdata.Remark = etrRemark.Text.ToString();
            }
            // Closing happens only after every check has passed and pdata is filled.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
