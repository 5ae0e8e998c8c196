using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using System.Net.Http;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Proof : ContentPage
    {
        const string Url = "GetPOD";
        string awb = "";
        string Url1 = "";
        readonly HttpClient client = new HttpClient();
        bool Connection = false;
        public Proof()
        {
            InitializeComponent();
        }

        public Proof(string awbno)
        {
            InitializeComponent();
            this.awb = awbno;
        }

        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }

        protected async override void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {          
                Url1 = Application.Current.Properties["CompanyURL"] as string;
                var webStream = await client.GetStreamAsync(Url1 + "GetPOD?awbno=" + awb);
                if (webStream == null)
                {
                    await DisplayAlert("Message", "Image Not Available", "ok");
                    return;
                }
                else
                {
                    podImage.Source = ImageSource.FromStream(() => webStream);
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
    }

}
