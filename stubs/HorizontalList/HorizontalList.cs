// Stand-in for the HorizontalList control (not served by NuGet here): one child per item of
// ItemsSource, made from ItemTemplate and laid out in ListOrientation.
using System.Collections;
using Xamarin.Forms;

namespace HorizontalList
{
    public class HorizontalList : StackLayout
    {
        public StackOrientation ListOrientation
        {
            get { return Orientation; }
            set { Orientation = value; }
        }

        public IEnumerable ItemsSource
        {
            get { return BindableLayout.GetItemsSource(this); }
            set { BindableLayout.SetItemsSource(this, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return BindableLayout.GetItemTemplate(this); }
            set { BindableLayout.SetItemTemplate(this, value); }
        }
    }
}
