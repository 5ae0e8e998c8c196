namespace Logistics
{
	using dotMorten.Xamarin.Forms;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashBooking : ContentPage
	{
		public ObservableCollection<AwbInvoice> InvoiceImages { get; set; }

		public ObservableCollection<AwbKycDoc> KYCData { get; set; }

		public ObservableCollection<Cust_MasterList> CustomerSearchList = new ObservableCollection<Cust_MasterList> { };
		public ObservableCollection<ModeList> ModeSearchList = new ObservableCollection<ModeList> { };
		public ObservableCollection<PincodeList> PincodeSearchList = new ObservableCollection<PincodeList> { };

        MasterList MClass = new MasterList();

		public CashBooking()
		{
			// This must run before the switch is read or set, because named controls such as
			// switchawbno are assigned only by InitializeComponent.
			InitializeComponent();
            AppStatus.isMainApp = true;
            // Only the first returned row is used; any further rows for the same key are ignored.
            List<FieldValue> fieldValues = MClass.getKeyValue(new string[] { "AWBPRINT_MANUAL" });
            // With no stored row, the switch keeps its XAML default of on. A stored value other
            // than "true" or "false" (case-insensitive) makes Convert.ToBoolean throw
            // FormatException, and the page fails to construct.
            if(fieldValues.Count >0)
                switchawbno.IsToggled = Convert.ToBoolean(fieldValues[0].Field_desc);
        }

        private void Switchawbno_Toggled(object sender, ToggledEventArgs e)
        {
        }

        private async void EtrAwbNo_Unfocused(object sender, FocusEventArgs e)
        {
        }
        
        private void EtrConsignor_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
        }

        private async void EtrConsignor_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
        }

        private void EtrMode_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
        }

        private async void EtrMode_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
        }

        private void EtrDest_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
        }

        private async void EtrDest_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
        }

        private async void BtnCashBooking_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnCashBookingReset_Clicked(object sender, EventArgs e)
        {
        }

        byte[] Photo_Image_Bytes;
        byte[] KYCPhoto_Image_Bytes;

        private async void InvoiceImage_Tapped(object sender, EventArgs e)
        {
        }

        private async void KYCImage_Tapped(object sender, EventArgs e)
        {
        }

        private async void Btnpmt_Clicked(object sender, EventArgs e)
        {
        }
    }
}
