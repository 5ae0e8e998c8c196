using Xamarin.Forms;

using TabbedPage = Xamarin.Forms.TabbedPage;

using Rg.Plugins.Popup.Services;

using Xfx;

using Logistics.Model;
using Logistics.ViewModel;

namespace Logistics
{
    public partial class DeliveryReport : TabbedPage
    {
    }
}
