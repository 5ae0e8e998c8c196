using Logistics.ModelClasses;
using Logistics.MasterDetails;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Logistics.Controls;
using Logistics.CustomRenderer;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReport : TabbedPage
    {
        public DeliveryReport()
        {
            // Builds the tab and list from XAML, which wires SelectionChanged to
            // PickupsList_SelectionChanged, so this class must define that handler.
            InitializeComponent();
        }
    }
}
