// Stand-in for Xfx.Controls (not served by NuGet here): XfxEntry with its error text, and
// XfxComboBox, which offers ItemsSource and raises ItemSelected for the item the user chooses.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Xfx
{
    public class XfxEntry : Entry
    {
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(XfxEntry), string.Empty);

        /// <summary>
        /// ErrorText is only stored in this stub and nothing is drawn; the real XfxEntry shows it
        /// as an error message under the field.
        /// </summary>
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }
    }

    public class XfxSelectedItemChangedEventArgs : EventArgs
    {
        public XfxSelectedItemChangedEventArgs(object selectedItem, int index)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = index;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class XfxComboBox : XfxEntry
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(XfxComboBox));
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(XfxComboBox), defaultBindingMode: BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool FloatingHintEnabled { get; set; }

        public event EventHandler<XfxSelectedItemChangedEventArgs> ItemSelected;

        /// <summary>What the drop-down does when the user taps one of its items.</summary>
        public void ChooseItem(object item)
        {
            int index = 0;
            foreach (var candidate in ItemsSource ?? new object[0])
            {
                if (Equals(candidate, item))
                {
                    Text = item?.ToString();
                    SelectedItem = item;
                    ItemSelected?.Invoke(this, new XfxSelectedItemChangedEventArgs(item, index));
                    return;
                }
                index++;
            }
            throw new ArgumentException("not among the items: " + item);
        }
    }
}
