// Stand-in for the CarouselView control (not served by NuGet here): shows the item of ItemsSource
// at SelectedIndex, made from ItemTemplate.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.Controls.CarouselLayout
{
    public class CarouselLayout : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselLayout),
            propertyChanged: (b, o, n) => ((CarouselLayout)b).ShowSelected());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselLayout), 0,
            propertyChanged: (b, o, n) => ((CarouselLayout)b).ShowSelected());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public DataTemplate ItemTemplate { get; set; }

        void ShowSelected()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            if (items == null || ItemTemplate == null || SelectedIndex < 0 || SelectedIndex >= items.Count)
            {
                Content = null;
                return;
            }
            var view = (View)ItemTemplate.CreateContent();
            view.BindingContext = items[SelectedIndex];
            Content = view;
        }
    }
}
