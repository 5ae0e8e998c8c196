// Stand-in for the phone that runs the app (no Android here): it starts Xamarin.Forms on one UI
// thread, creates the app as MainActivity would, shows and hides pages and popups as the platform
// does, catches alerts, toasts and started activities, and carries out the user's touches.
using System;
using System.Collections;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using dotMorten.Xamarin.Forms;
using FormsPinView.Core;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xfx;

namespace Host
{
    public class Phone
    {
        static Phone current;
        static readonly object gate = new object();

        readonly List<Page> shown = new List<Page>();
        readonly List<object> dialogs = new List<object>();
        readonly List<string> notices = new List<string>();
        readonly PlatformServices services;
        int requestsInFlight;
        // Handlers of an earlier start that wait for its dropped dialogs: they never end.
        int abandoned;
        VisualElement focused;

        public UiLoop Loop { get; } = new UiLoop();

        /// <summary>The folder of this phone's data: properties, database, pictures, storage.</summary>
        public static string DataFolder { get; private set; }

        /// <summary>The notifications of the last start, as the app's NotificationManager holds them.</summary>
        public Android.App.NotificationManager Notifications { get; private set; }

        /// <summary>Exceptions that escaped the app's code on the UI thread.</summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        Phone()
        {
            // Waiting callers block pool threads; timers and requests must still find one at once.
            ThreadPool.SetMinThreads(32, 32);
            services = new PlatformServices(Loop, Path.Combine(Path.GetTempPath(), "logistics-host-store"));
            Loop.AfterEach += Reconcile;
            Loop.Unhandled += ex => { lock (Crashes) Crashes.Add(ex); };
            Loop.Invoke(() =>
            {
                Device.PlatformServices = services;
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, NoSystemResources>();
                DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(() => Path.Combine(DataFolder, "properties.json")));
                // DisplayAlert and DisplayActionSheet draw nothing here: their arguments are kept
                // in dialogs, and the app code awaiting them resumes only when Answer sets the
                // result.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => dialogs.Add(args));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => dialogs.Add(args));
            });
            services.UriOpened += uri => notices.Add("opened: " + uri);
            Android.Widget.Toast.Shown += text => notices.Add("toast: " + text);
            Android.Content.Context.ActivityStarted += intent =>
                notices.Add("activity: " + intent.Action + " " + intent.Type + " " + intent.Data);
            DiagnosticListener.AllListeners.Subscribe(new Listener(this));
        }

        /// <summary>Forms keeps its state in statics, so there is one phone a process.</summary>
        public static Phone Current
        {
            get
            {
                lock (gate)
                    return current ?? (current = new Phone());
            }
        }

        /// <summary>
        /// Starts the app on this phone with its data in dataFolder, as MainActivity does:
        /// new App(shallNavigate, the notification manager holding the given notifications).
        /// </summary>
        public void Launch(string dataFolder, bool shallNavigate = false, params (string Title, string Text)[] notifications)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "Pictures"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "storage", "download"));
            // The device keeps LocalApplicationData (the app's SQLite file) in its own data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Plugin.Media.CrossMedia.PicturesFolder = Path.Combine(DataFolder, "Pictures");
            Android.OS.Environment.ExternalStorageDirectory = new Java.IO.File(Path.Combine(DataFolder, "storage"));
            var version = typeof(Logistics.App).Assembly.GetName().Version;
            Android.App.Application.Context = new Android.Content.Context("com.logistics.app", version.ToString(2));
            var manager = Notifications = new Android.App.NotificationManager(notifications.Select(n => new Android.App.Notification(n.Title, n.Text)));
            Do(() =>
            {
                // A new start is a new process: the last run's timers are gone.
                services.StopTimers();
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                dialogs.Clear();
                notices.Clear();
                abandoned = Loop.Operations;
                focused = null;
                shown.Clear();
                new Logistics.App(shallNavigate, manager);
            });
        }

        /// <summary>Runs the action on the UI thread, then waits until the app is quiet again.</summary>
        public void Do(Action action)
        {
            Loop.Invoke(action);
            Settle();
        }

        /// <summary>Waits until no work is queued and no request is open for a short while.</summary>
        public void Settle(int quietMilliseconds = 50, int timeoutMilliseconds = 30000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < until)
            {
                // The app's async handlers still running are waiting for a request or a dialog.
                if (Loop.IsIdle && Volatile.Read(ref requestsInFlight) == 0 &&
                    (Loop.Operations <= abandoned || dialogs.Count > 0) &&
                    (DateTime.UtcNow - Loop.LastActivity).TotalMilliseconds >= quietMilliseconds)
                    return;
                Thread.Sleep(10);
            }
        }

        /// <summary>How much faster than real time the app's timers run.</summary>
        public double TimeScale
        {
            get => services.TimeScale;
            set => services.TimeScale = value;
        }

        /// <summary>How many of the app's timers still run.</summary>
        public int Timers => PlatformServices.Running;

        /// <summary>Lets the given time pass (timers fire), then waits until the app is quiet.</summary>
        public void Wait(double seconds)
        {
            // The real sleep is the app time divided by TimeScale, so Wait(60) at TimeScale 20
            // sleeps 3 seconds before Settle runs.
            Thread.Sleep(TimeSpan.FromSeconds(seconds / TimeScale));
            Settle();
        }

        // ---- what the platform does on its own ----

        /// <summary>Pages and popups now on screen, outermost first.</summary>
        List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                pages.Add(page);
                switch (page)
                {
                    case NavigationPage navigation: Add(navigation.CurrentPage); break;
                    case MasterDetailPage master: Add(master.Master); Add(master.Detail); break;
                    case TabbedPage tabs: Add(tabs.CurrentPage); break;
                }
            }
            Add(Application.Current?.MainPage);
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                Add(popup);
            return pages;
        }

        /// <summary>Sends Disappearing to pages that left the screen and Appearing to those that came.</summary>
        void Reconcile()
        {
            // The device raises these events as each navigation happens; here they come from
            // comparing the visible pages with the last list. Pages that left get Disappearing
            // first, innermost first, and then new pages get Appearing, outermost first. An
            // Appearing handler can push or pop pages itself, so the comparison repeats until
            // nothing changes or 20 rounds have passed.
            for (int round = 0; round < 20; round++)
            {
                var now = VisiblePages();
                var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
                var fresh = now.Where(p => !shown.Contains(p)).ToList();
                if (gone.Count == 0 && fresh.Count == 0)
                    return;
                shown.Clear();
                shown.AddRange(now);
                foreach (var page in gone)
                    page.SendDisappearing();
                foreach (var page in fresh)
                {
                    page.IsPlatformEnabled = true;
                    Hook(page);
                    page.SendAppearing();
                }
            }
        }

        readonly HashSet<Element> hooked = new HashSet<Element>();

        /// <summary>Answers focus requests (Focus(), Unfocus()) for the page's elements, as the renderers do.</summary>
        void Hook(Element element)
        {
            if (!hooked.Add(element))
                return;
            if (element is Page page)
                page.DescendantAdded += (s, e) => Hook(e.Element);
            if (element is VisualElement visual)
                visual.FocusChangeRequested += (s, request) =>
                {
                    if (!request.Focus)
                        MoveFocus(focused == visual ? null : focused);
                    else if (visual.IsEnabled && Shows(visual))
                        MoveFocus(visual);
                    request.Result = !request.Focus || focused == visual;
                };
            foreach (var child in Children(element))
                Hook(child);
        }

        // ---- what the user does ----

        public Page CurrentPage => VisiblePages().LastOrDefault(p => !(p is NavigationPage || p is MasterDetailPage || p is TabbedPage || p is PopupPage))
            ?? VisiblePages().LastOrDefault();

        public PopupPage TopPopup => PopupNavigation.Instance.PopupStack.LastOrDefault();

        /// <summary>The open alert's or action sheet's title and message, or null.</summary>
        public string Dialog => Loop.IsUiThread ? Describe(dialogs.LastOrDefault()) : Get(() => Describe(dialogs.LastOrDefault()));

        /// <summary>Toasts, started activities and opened links since the last call.</summary>
        public List<string> TakeNotices() => Get(() =>
        {
            var taken = notices.ToList();
            notices.Clear();
            return taken;
        });

        public T Get<T>(Func<T> read)
        {
            T value = default;
            Loop.Invoke(() => value = read());
            return value;
        }

        public T Find<T>(string name) where T : Element => Get(() => (T)FindElement(name));

        public void Type(string name, string text)
        {
            Do(() => { Modal(); MoveFocus(FindElement(name) as VisualElement); });
            Do(() => TypeInto(FindElement(name), name, text));
        }

        void TypeInto(Element element, string name, string text)
        {
            Modal();
            Usable(element, name);
            switch (element)
            {
                case AutoSuggestBox box: box.Type(text); break;
                case PinView pin: foreach (var digit in text) pin.Press(digit); break;
                // The whole text is set at once, so TextChanged fires a single time with the full
                // text, not once per keystroke as typing on the device does.
                case InputView input: input.Text = text; break;
                default: throw new InvalidOperationException(name + " takes no text");
            }
        }

        /// <summary>An open alert or action sheet is modal: the page under it takes no touch.</summary>
        void Modal()
        {
            if (dialogs.Count > 0)
                throw new InvalidOperationException("answer the open dialog first: " + Describe(dialogs.Last()));
        }

        /// <summary>A disabled element (or one in a disabled layout) takes no touch.</summary>
        static void Usable(Element element, string name)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement visual && !visual.IsEnabled)
                    throw new InvalidOperationException(name + " is disabled");
        }

        public void Tap(string name) => Do(() =>
        {
            Modal();
            var element = FindElement(name, throwIfMissing: false) ?? FindByText(name);
            if (element == null && CurrentTabs()?.Children.FirstOrDefault(t => t.Title == name) is Page tab)
            {
                CurrentTabs().CurrentPage = tab;
                return;
            }
            if (element == null)
                throw new InvalidOperationException("nothing to tap: " + name);
            Press(element, name);
        });

        /// <summary>A touch on the element: a button clicks, else the nearest tap gesture at or above it fires.</summary>
        static void Press(Element element, string name)
        {
            Usable(element, name);
            // Only Clicked is raised; the device's button also raises Pressed and Released around
            // it.
            if (element is Button button)
            {
                ((IButtonController)button).SendClicked();
                return;
            }
            for (var e = element; e != null; e = e.Parent)
            {
                // The first tap recognizer found fires at once, whatever its NumberOfTapsRequired,
                // where the device needs that many taps.
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            }
            throw new InvalidOperationException(name + " does not react to a tap");
        }

        public void Pick(string name, string item) => Do(() =>
        {
            Modal();
            var element = FindElement(name);
            Usable(element, name);
            MoveFocus(element as VisualElement);
            switch (element)
            {
                case Picker picker:
                    // No picker dialog opens. SelectedIndex is set directly from the item's text,
                    // matched exactly first and then as a case-insensitive prefix, so "mum" picks
                    // "Mumbai" when no item reads "mum".
                    picker.SelectedIndex = IndexOf(picker.Items, item);
                    break;
                case AutoSuggestBox box: box.ChooseSuggestion(ItemOf(box.ItemsSource, item)); break;
                case XfxComboBox combo: combo.ChooseItem(ItemOf(combo.ItemsSource, item)); break;
                default: throw new InvalidOperationException(name + " has no items");
            }
        });

        public void Date(string name, DateTime date) => Do(() =>
        {
            Modal();
            var picker = (DatePicker)FindElement(name);
            MoveFocus(picker);
            // The date is set directly; no date dialog opens as it would on the device.
            picker.Date = date;
        });

        public void Toggle(string name) => Do(() =>
        {
            Modal();
            switch (FindElement(name))
            {
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case CheckBox check: check.IsChecked = !check.IsChecked; break;
                default: throw new InvalidOperationException(name + " is no switch");
            }
        });

        /// <summary>
        /// Taps a list row: the element named or showing text in it, else the row's own tap gesture, else
        /// the list's row tap (ItemTapped, ItemSelected).
        /// </summary>
        public void Row(string list, int index, string text = null) => Do(() =>
        {
            Modal();
            var view = (ListView)FindElement(list);
            var items = ((ITemplatedItemsView<Cell>)view).TemplatedItems;
            if (index < 0 || index >= items.Count)
                throw new InvalidOperationException(list + " has no row " + index);
            var inRow = Descendants(items[index]).OfType<View>().Where(Shows).ToList();
            var target = text == null ? inRow.FirstOrDefault(v => v.GestureRecognizers.Count > 0)
                : inRow.FirstOrDefault(v => v.StyleId == text || v is Label label && label.Text?.Trim() == text || v is Button button && button.Text?.Trim() == text)
                  ?? throw new InvalidOperationException("row " + index + " of " + list + " shows no " + text);
            if (target == null)
            {
                view.NotifyRowTapped(index, items[index]);
                return;
            }
            Press(target, text ?? list);
        });

        /// <summary>Answers the open alert or action sheet with one of its buttons.</summary>
        public void Answer(string button) => Do(() =>
        {
            var dialog = dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
            {
                if (button != alert.Accept && button != alert.Cancel)
                    throw new InvalidOperationException("the alert has no button " + button);
                alert.SetResult(button == alert.Accept);
            }
            else
            {
                var sheet = (ActionSheetArguments)dialog;
                if (button != sheet.Cancel && button != sheet.Destruction && !sheet.Buttons.Contains(button))
                    throw new InvalidOperationException("the action sheet has no button " + button);
                sheet.SetResult(button);
            }
        });

        /// <summary>The back button: it closes the top popup, else goes to the app's pages.</summary>
        public void Back() => Do(() =>
        {
            Modal();
            if (TopPopup != null)
            {
                if (!TopPopup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
            }
            else if (Application.Current.MainPage.SendBackButtonPressed() == false)
                notices.Add("the app was closed");
        });

        /// <summary>Draws one stroke across the signature pad.</summary>
        public void Sign(string name) => Do(() =>
        {
            Modal();
            ((SignaturePadView)FindElement(name)).AddStroke(new[] { new Point(10, 40), new Point(30, 10), new Point(50, 40), new Point(70, 10), new Point(90, 40) });
        });

        // ---- finding things on the screen ----

        IEnumerable<Page> SearchOrder()
        {
            foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse())
                yield return popup;
            foreach (var page in VisiblePages().AsEnumerable().Reverse())
                if (!(page is PopupPage))
                    yield return page;
        }

        TabbedPage CurrentTabs() => VisiblePages().OfType<TabbedPage>().LastOrDefault();

        Element FindElement(string name, bool throwIfMissing = true)
        {
            foreach (var page in SearchOrder())
            {
                var found = page.FindByName(name) as Element ?? Descendants(page).FirstOrDefault(e => e.StyleId == name);
                if (found != null && (!(found is VisualElement visual) || Shows(visual)))
                    return found;
            }
            if (throwIfMissing)
                throw new InvalidOperationException("not on the screen: " + name);
            return null;
        }

        Element FindByText(string text)
        {
            foreach (var page in SearchOrder())
            {
                var found = Descendants(page).FirstOrDefault(e =>
                    (e is Label label && label.Text?.Trim() == text || e is Button button && button.Text?.Trim() == text || e is Image image && Source(image.Source) == text)
                    && Shows((VisualElement)e));
                if (found != null)
                    return found;
            }
            return null;
        }

        static bool Shows(VisualElement element)
        {
            for (Element e = element; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is ListView list)
            {
                if (list.Header is View header)
                    yield return header;
                foreach (Cell cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                    yield return cell;
                yield break;
            }
            if (element is Page page && NavigationPage.GetTitleView(page) is View title)
                yield return title;
            foreach (var child in ((IElementController)element).LogicalChildren)
                yield return child;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in Children(element))
            {
                if (child is Page)
                    continue;
                yield return child;
                foreach (var below in Descendants(child))
                    yield return below;
            }
        }

        void MoveFocus(VisualElement element)
        {
            if (focused == element)
                return;
            var left = focused;
            focused = element;
            if (left != null)
                ((IVisualElementController)left).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            if (element != null)
                ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        static int IndexOf(IEnumerable items, string wanted)
        {
            var texts = items.Cast<object>().Select(o => o?.ToString()).ToList();
            int index = texts.IndexOf(wanted);
            if (index < 0)
                index = texts.FindIndex(t => t != null && t.StartsWith(wanted, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new InvalidOperationException("no item " + wanted + " among: " + string.Join(" | ", texts));
            return index;
        }

        static object ItemOf(IEnumerable items, string wanted) => items.Cast<object>().ElementAt(IndexOf(items ?? new object[0], wanted));

        // ---- the screen ----

        /// <summary>The screen as text: the top popup, the page, then open dialogs and notices.</summary>
        public string Render() => Get(() =>
        {
            var text = new StringBuilder();
            if (TopPopup != null)
            {
                text.AppendLine("== popup " + TopPopup.GetType().Name + " ==");
                Write(text, TopPopup, "  ");
            }
            var page = CurrentPage;
            if (page != null && TopPopup != null)
                text.AppendLine("== " + page.GetType().Name + " (under the popup) ==");
            else if (page != null)
            {
                var tabs = CurrentTabs();
                var titled = tabs != null && tabs.CurrentPage == page ? tabs : page;
                text.AppendLine("== " + titled.GetType().Name + (string.IsNullOrEmpty(titled.Title) ? "" : " \"" + titled.Title + "\"") + " ==");
                if (tabs != null)
                    text.AppendLine("  tabs: " + string.Join(" | ", tabs.Children.Select(t => t == tabs.CurrentPage ? "[" + t.Title + "]" : t.Title)));
                Write(text, page, "  ");
                // The side menu, closed as on the phone: its list rows on one line.
                if (VisiblePages().OfType<MasterDetailPage>().LastOrDefault() is MasterDetailPage master)
                    foreach (var menu in Descendants(master.Master).OfType<ListView>())
                        text.AppendLine("  menu " + menu.StyleId + ": " + string.Join(" | ",
                            ((ITemplatedItemsView<Cell>)menu).TemplatedItems.Select((cell, row) => "[" + row + "] " + string.Join(" ", Texts(cell).Where(t => !t.StartsWith("image "))))));
            }
            foreach (var dialog in dialogs)
                text.AppendLine("!! " + Describe(dialog));
            foreach (var notice in notices)
                text.AppendLine(">> " + notice);
            notices.Clear();
            return text.ToString();
        });

        static string Describe(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    return "alert \"" + alert.Title + "\": " + alert.Message + "  [" + string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + "]";
                case ActionSheetArguments sheet:
                    return "choose \"" + sheet.Title + "\": [" + string.Join("] [", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null)) + "]";
                default:
                    return null;
            }
        }

        static void Write(StringBuilder text, Element element, string indent)
        {
            foreach (var child in Children(element))
            {
                if (child is Page || child is VisualElement visual && !visual.IsVisible)
                    continue;
                var line = Line(child);
                if (line != null)
                    text.AppendLine(indent + line);
                if (child is ListView list)
                {
                    if (list.Header is View header)
                        Write(text, header, indent + "  ");
                    int row = 0;
                    foreach (Cell cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                        text.AppendLine(indent + "  [" + row++ + "] " + string.Join(" | ", Texts(cell)));
                }
                else if (!(child is AutoSuggestBox || child is PinView || child is SignaturePadView || child is Cell))
                    Write(text, child, indent);
            }
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (element is TextCell textCell)
                return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t));
            return Descendants(element).Where(e => !(e is VisualElement v) || Shows(v)).Select(e =>
                e is Label label ? label.Text : e is Button button ? "[" + button.Text + "]" : e is Image image ? "image " + (e.StyleId == null ? "" : e.StyleId + ": ") + Source(image.Source) : null)
                .Where(t => !string.IsNullOrWhiteSpace(t));
        }

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return "(none)";
                default: return "(picture)";
            }
        }

        static string Line(Element element)
        {
            string name = string.IsNullOrEmpty(element.StyleId) ? "" : element.StyleId + ": ";
            switch (element)
            {
                case Label label:
                    var labelText = label.Text ?? (label.FormattedText == null ? null : string.Concat(label.FormattedText.Spans.Select(s => s.Text)));
                    return string.IsNullOrWhiteSpace(labelText) && name == "" ? null : "label " + name + labelText;
                case Button button:
                    return "button " + name + "[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)");
                case XfxComboBox combo:
                    return "combo " + name + EntryText(combo) + Items(combo.ItemsSource) + Error(combo.ErrorText);
                case Entry entry:
                    return "entry " + name + EntryText(entry) + (entry is XfxEntry xfx ? Error(xfx.ErrorText) : "");
                case Editor editor:
                    return "editor " + name + (string.IsNullOrEmpty(editor.Text) ? "(" + editor.Placeholder + ")" : editor.Text);
                case SearchBar search:
                    return "search " + name + (string.IsNullOrEmpty(search.Text) ? "(" + search.Placeholder + ")" : search.Text);
                case AutoSuggestBox box:
                    return "suggest " + name + (string.IsNullOrEmpty(box.Text) ? "(" + box.PlaceholderText + ")" : box.Text) + Items(box.ItemsSource);
                case Switch toggle:
                    return "switch " + name + (toggle.IsToggled ? "on" : "off");
                case CheckBox check:
                    return "checkbox " + name + (check.IsChecked ? "checked" : "unchecked");
                case Picker picker:
                    return "picker " + name + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "(" + picker.Title + ")") + Items(picker.Items);
                case DatePicker date:
                    return "date " + name + date.Date.ToString("yyyy-MM-dd");
                case Image image:
                    return "image " + name + Source(image.Source);
                case ActivityIndicator spinner:
                    return spinner.IsRunning ? "spinner " + name.TrimEnd(' ', ':') : null;
                case PinView pin:
                    return "pin " + name + pin.PinLength + " digits";
                case SignaturePadView pad:
                    return "signature pad " + name + (pad.IsBlank ? "(blank)" : "(signed)");
                case ListView list:
                    return "list " + name + ((ITemplatedItemsView<Cell>)list).TemplatedItems.Count + " rows";
                default:
                    return null;
            }
        }

        static string EntryText(Entry entry) =>
            string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text;

        static string Error(string error) => string.IsNullOrEmpty(error) ? "" : "  ! " + error;

        static string Items(IEnumerable items)
        {
            var list = items?.Cast<object>().Select(o => o?.ToString()).ToList();
            if (list == null || list.Count == 0)
                return "";
            return "  {" + string.Join(" | ", list.Take(12)) + (list.Count > 12 ? " | … " + (list.Count - 12) + " more" : "") + "}";
        }

        /// <summary>Counts the HTTP requests that are open, so Settle waits for their answers.</summary>
        class Listener : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            readonly Phone phone;

            public Listener(Phone phone) { this.phone = phone; }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, a, b) => true);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref phone.requestsInFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref phone.requestsInFlight);
                    phone.Loop.Post(_ => { }, null);
                }
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
