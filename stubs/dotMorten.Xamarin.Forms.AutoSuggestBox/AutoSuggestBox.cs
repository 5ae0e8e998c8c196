// Stand-in for dotMorten.Xamarin.Forms.AutoSuggestBox (not served by NuGet here): a text box that
// offers ItemsSource as suggestions, raises TextChanged with the reason of the change and
// SuggestionChosen for the suggestion the user picks.
using System;
using System.Collections;
using Xamarin.Forms;

namespace dotMorten.Xamarin.Forms
{
    public enum AutoSuggestionBoxTextChangeReason { UserInput, ProgrammaticChange, SuggestionChosen }

    public class AutoSuggestBoxTextChangedEventArgs : EventArgs
    {
        public AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason) { Reason = reason; }
        public AutoSuggestionBoxTextChangeReason Reason { get; }
    }

    public class AutoSuggestBoxSuggestionChosenEventArgs : EventArgs
    {
        public AutoSuggestBoxSuggestionChosenEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    public class AutoSuggestBox : View
    {
        AutoSuggestionBoxTextChangeReason reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoSuggestBox), "",
            propertyChanged: (b, o, n) => ((AutoSuggestBox)b).TextChanged?.Invoke(b, new AutoSuggestBoxTextChangedEventArgs(((AutoSuggestBox)b).reason)));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(AutoSuggestBox));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// PlaceholderText and TextColor are plain properties in this stub, so they cannot be bound
        /// and show nothing, unlike the library's bindable properties.
        /// </summary>
        public string PlaceholderText { get; set; }
        public Color TextColor { get; set; }

        public event EventHandler<AutoSuggestBoxTextChangedEventArgs> TextChanged;
        public event EventHandler<AutoSuggestBoxSuggestionChosenEventArgs> SuggestionChosen;

        /// <summary>The user types into the box.</summary>
        public void Type(string text) => SetText(text, AutoSuggestionBoxTextChangeReason.UserInput);

        /// <summary>The user picks one of the suggestions now offered.</summary>
        public void ChooseSuggestion(object item)
        {
            foreach (var candidate in ItemsSource ?? new object[0])
            {
                if (Equals(candidate, item))
                {
                    SetText(item?.ToString(), AutoSuggestionBoxTextChangeReason.SuggestionChosen);
                    SuggestionChosen?.Invoke(this, new AutoSuggestBoxSuggestionChosenEventArgs(item));
                    return;
                }
            }
            throw new ArgumentException("not among the suggestions: " + item);
        }

        void SetText(string text, AutoSuggestionBoxTextChangeReason why)
        {
            reason = why;
            try { Text = text; }
            finally { reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange; }
        }
    }
}
