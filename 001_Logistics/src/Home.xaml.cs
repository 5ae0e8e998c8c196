using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : MasterDetailPage
    {
        public Home()
        {
            InitializeComponent();
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        /// <summary>
        /// A menu item with a TargetType opens that page over the detail, so the pages that remove
        /// themselves when done (CreateMPIN, UserRegister) return to it; one without does nothing.
        /// </summary>
        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HomeMenuItem;
            if (item == null || item.TargetType == null)
                return;

            var page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;

            IsPresented = false;
            MasterPage.ListView.SelectedItem = null;
            await Detail.Navigation.PushAsync(page);
        }
    }
}
