// Stands in for the phone and the Xamarin.Forms Android renderer: the main-thread loop and timers, Forms' platform
// services, the page lifecycle (start/sleep/resume, Appearing/Disappearing, the modal stack, IsPlatformEnabled),
// alerts/action sheets/prompts, and a text screen that lists the current page and acts on it through its controls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>The phone's main thread: one thread running posted work in order.</summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly TextWriter log;
        internal readonly Thread Thread;
        internal int Pending, AsyncVoids;
        internal long LastWork = Environment.TickCount64;
        internal Action AfterEach;
        public readonly List<Exception> Crashes = new List<Exception>();

        public MainLoop(TextWriter log)
        {
            this.log = log;
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    Guard(work);
                    Guard(AfterEach);
                    LastWork = Environment.TickCount64;
                    Interlocked.Decrement(ref Pending);
                }
            }) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        void Guard(Action a)
        {
            try { a?.Invoke(); }
            catch (Exception e) { Crashes.Add(e); log.WriteLine("[crash] " + e); }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref Pending);
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref AsyncVoids);
        public override void OperationCompleted() => Interlocked.Decrement(ref AsyncVoids);

        /// <summary>Runs the work on the main thread and waits for it.</summary>
        public void Invoke(Action a)
        {
            if (Thread.CurrentThread == Thread)
            {
                a();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { a(); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public T Invoke<T>(Func<T> f)
        {
            T result = default;
            Invoke(() => { result = f(); });
            return result;
        }
    }

    class Platform : IPlatformServices
    {
        readonly Screen screen;
        readonly HashSet<Timer> timers = new HashSet<Timer>();

        public Platform(Screen screen) { this.screen = screen; }

        public bool IsInvokeRequired => Thread.CurrentThread != screen.Loop.Thread;
        /// <summary>
        /// Always light in this stub, unlike Xamarin.Forms on Android, which reports dark when the
        /// phone is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => screen.Loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new AnimationsOff();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every name gives Color.Default in this stub, unlike Xamarin.Forms on Android, which
        /// looks the name up among the platform's own colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws in this stub, unlike Xamarin.Forms on Android, which returns the app's isolated
        /// storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the phone host");
        /// <summary>
        /// Only writes the address to the log here, unlike Xamarin.Forms on Android, which starts
        /// an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => screen.Log.WriteLine("[open] " + uri);
        public void QuitApplication() => screen.Log.WriteLine("[quit] the app asked to close");
        /// <summary>
        /// Every view measures 100 by 40 here, whatever the constraints, unlike Xamarin.Forms on
        /// Android, which measures the view's native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12,
                          NamedSize.Header => 14, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14 };

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => screen.Loop.Post(__ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                lock (timers) timers.Remove(timer);
                timer.Dispose();
            }, null));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>A phone with animations switched off: Forms animations jump to their end.</summary>
    class AnimationsOff : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed at 1080 by 1920 pixels with a scale of 3 (360 by 640 units) in this stub, unlike
        /// Xamarin.Forms on Android, which reads the display's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary in this stub, so the Device.Styles entries are absent, unlike
        /// Xamarin.Forms on Android, which fills it with the platform's text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The platform's modal stack (the app's navigation proxy hands modal pages to it).</summary>
    class Modals : INavigation
    {
        internal readonly List<Page> Pages = new List<Page>();

        public IReadOnlyList<Page> ModalStack => Pages;
        public IReadOnlyList<Page> NavigationStack => new List<Page>();
        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);
        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            Pages.Add(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = Pages[Pages.Count - 1];
            Pages.RemoveAt(Pages.Count - 1);
            return Task.FromResult(page);
        }

        static Exception Global(string what) => new InvalidOperationException(what + " is not supported globally on Android, please use a NavigationPage.");
        public void InsertPageBefore(Page page, Page before) => throw Global("InsertPageBefore");
        public Task<Page> PopAsync() => throw Global("PopAsync");
        public Task<Page> PopAsync(bool animated) => throw Global("PopAsync");
        public Task PopToRootAsync() => throw Global("PopToRootAsync");
        public Task PopToRootAsync(bool animated) => throw Global("PopToRootAsync");
        public Task PushAsync(Page page) => throw Global("PushAsync");
        public Task PushAsync(Page page, bool animated) => throw Global("PushAsync");
        public void RemovePage(Page page) => throw Global("RemovePage");
    }

    /// <summary>
    /// The phone's screen. Render() lists the current page with a number on everything that can be acted on; the
    /// commands act on those numbers through the controls' own events, on the main thread.
    /// One Screen per process (Forms' platform services are static).
    /// </summary>
    public class Screen
    {
        public readonly MainLoop Loop;
        public readonly TextWriter Log;
        public Application App { get; private set; }
        readonly List<object> dialogs = new List<object>();
        readonly List<object> items = new List<object>();
        readonly Modals modals = new Modals();
        readonly ConditionalWeakTable<object, View> itemViews = new ConditionalWeakTable<object, View>();
        List<Page> shown = new List<Page>();
        bool asleep;

        public Screen(TextWriter log)
        {
            Log = TextWriter.Synchronized(log);
            Loop = new MainLoop(Log);
            Device.PlatformServices = new Platform(this);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => dialogs.Add(a));
            Loop.AfterEach = Sync;
        }

        /// <summary>Creates the app on the main thread and starts it, as the main activity does.</summary>
        public void Start(Func<Application> create) => Loop.Invoke(() =>
        {
            modals.Pages.Clear();
            dialogs.Clear();
            App = create();
            App.NavigationProxy.Inner = modals;
            App.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) modals.Pages.Clear(); };
            App.SendStart();
        });

        public void Sleep() => Loop.Invoke(() => { asleep = true; App.SendSleep(); });
        public void Resume() => Loop.Invoke(() => { asleep = false; App.SendResume(); });

        Page Top => App == null ? null : modals.Pages.Count > 0 ? modals.Pages[modals.Pages.Count - 1] : App.MainPage;

        /// <summary>The page on screen (the innermost shown page).</summary>
        public Page CurrentPage => Loop.Invoke(() => Chain(Top, true).LastOrDefault());

        // The pages a renderer would have on screen: containers and their current pages (both halves of a flyout
        // page; visible = only what is drawn on top).
        static IEnumerable<Page> Chain(Page page, bool visible)
        {
            while (page != null)
            {
                yield return page;
                if (page is FlyoutPage f)
                {
                    if (!visible)
                    {
                        foreach (var p in Chain(f.Flyout, false)) yield return p;
                    }
                    page = visible && f.IsPresented ? f.Flyout : f.Detail;
                }
                else
                {
                    page = (page as IPageContainer<Page>)?.CurrentPage;
                }
            }
        }

        // After each piece of main-thread work: pages that left get Disappearing, pages that came get Appearing.
        void Sync()
        {
            for (int i = 0; i < 10; i++)
            {
                var now = Chain(Top, false).ToList();
                if (now.SequenceEqual(shown)) return;
                var old = shown;
                shown = now;
                foreach (var p in old.Except(now).Reverse()) ((IPageController)p).SendDisappearing();
                foreach (var p in now.Except(old))
                {
                    if (hookedPages.TryAdd(p, null))
                    {
                        p.DescendantAdded += (s, a) => HookTimePicker(a.Element);
                        HookTimePickers(p);
                    }
                    p.IsPlatformEnabled = true;
                    ((IPageController)p).SendAppearing();
                }
            }
        }

        readonly ConditionalWeakTable<Page, object> hookedPages = new ConditionalWeakTable<Page, object>();
        readonly ConditionalWeakTable<TimePicker, object> hookedTimePickers = new ConditionalWeakTable<TimePicker, object>();

        // DescendantAdded reports each element of an added subtree, so only a page's first appearance walks its tree.
        void HookTimePicker(Element e)
        {
            // Only time pickers get a focus handler in this stub, so DatePicker.Focus() returns
            // false and opens no dialog here, unlike Xamarin.Forms on Android, where focusing a
            // date picker opens the date dialog.
            if (e is TimePicker t && hookedTimePickers.TryAdd(t, null)) t.FocusChangeRequested += PickTime;
        }

        void HookTimePickers(Element e)
        {
            HookTimePicker(e);
            foreach (var child in ((IElementController)e).LogicalChildren) HookTimePickers(child);
        }

        // A time picker asked for focus opens the phone's time dialog (here a prompt for hh:mm): an answer sets the time,
        // and the dialog's closing, answered or cancelled, ends the focus.
        void PickTime(object sender, VisualElement.FocusRequestArgs e)
        {
            var picker = (TimePicker)sender;
            e.Result = true;
            Focus(picker, e.Focus);
            if (!e.Focus) return;
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await Chain(Top, true).Last().DisplayPromptAsync("Pick a time", "hh:mm", initialValue: picker.Time.ToString(@"hh\:mm"));
                if (TimeSpan.TryParse(answer, out var time)) ((IElementController)picker).SetValueFromRenderer(TimePicker.TimeProperty, time);
                Focus(picker, false);
            });
        }

        /// <summary>Waits until the main thread has nothing left to do (async handlers finished, waiting on a dialog, or a second with no work).</summary>
        public bool WaitIdle(int timeoutMs = 20000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            int calm = 0;
            while (Environment.TickCount64 < end)
            {
                bool idle = Loop.Pending == 0 && (Loop.AsyncVoids == 0 || dialogs.Count > 0 || Environment.TickCount64 - Loop.LastWork > 1000);
                if ((calm = idle ? calm + 1 : 0) >= 3) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Waits until the screen shows the text.</summary>
        public bool WaitFor(string text, int timeoutMs = 20000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (!Render().Contains(text))
            {
                if (Environment.TickCount64 > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>The number of the first item whose line contains the text (0 if none).</summary>
        public int Find(string text)
        {
            var line = Render().Split('\n').FirstOrDefault(l => l.StartsWith("[") && l.Contains(text));
            return line == null ? 0 : int.Parse(line.Substring(1, line.IndexOf(']') - 1));
        }

        public string Render() => Loop.Invoke(() =>
        {
            items.Clear();
            var sb = new StringBuilder();
            var chain = Chain(Top, true).ToList();
            if (asleep) sb.AppendLine("(the app is in the background: 'resume')");
            if (chain.Count == 0) return sb.AppendLine("(no page)").ToString();
            var page = chain[chain.Count - 1];
            sb.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
            foreach (var p in chain)
            {
                if (p is FlyoutPage f && !f.IsPresented) sb.AppendLine("(menu)");
                if (p is NavigationPage n && n.StackDepth > 1) sb.AppendLine("(< back)");
                if (p is TabbedPage t) sb.AppendLine("tabs: " + string.Join("  ", t.Children.Select((c, i) => $"{i + 1}) {c.Title}{(c == t.CurrentPage ? " *" : "")}")));
                foreach (var ti in p.ToolbarItems) Add(sb, ti, "toolbar: " + ti.Text);
            }
            if (NavigationPage.GetTitleView(page) is View tv) Walk(tv, sb, false);
            Walk(page, sb, false);
            if (dialogs.Count > 0) sb.Append(DialogText(dialogs[0], dialogs.Count - 1));
            return sb.ToString();
        });

        void Add(StringBuilder sb, object item, string text)
        {
            items.Add(item);
            bool off = item is VisualElement v && !v.IsEnabled || item is MenuItem m && !m.IsEnabled;
            sb.AppendLine($"[{items.Count}] {text}{(off ? " (disabled)" : "")}");
        }

        void Walk(Element e, StringBuilder sb, bool quiet)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            if (e is View v && !(e is Button) && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Add(sb, v, "tap: " + Caption(v));
                quiet = true;
            }
            switch (e)
            {
                case Label l:
                    if (!quiet && !string.IsNullOrWhiteSpace(LabelText(l))) sb.AppendLine("    " + LabelText(l));
                    return;
                case Button b: Add(sb, b, "button: " + b.Text); return;
                case ImageButton ib: Add(sb, ib, "button: " + (ib.Source as FileImageSource)?.File); return;
                case InputView i:
                    var text = string.IsNullOrEmpty(i.Text) ? $"({i.Placeholder})" : i is Entry en && en.IsPassword ? new string('*', i.Text.Length) : i.Text;
                    Add(sb, i, $"{i.GetType().Name.ToLowerInvariant()}: {text}");
                    return;
                case Picker p:
                    var choices = string.Join("  ", p.Items.Select((c, k) => $"{k + 1}) {c}"));
                    Add(sb, p, $"picker {p.Title}: {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "-")}   [{choices}]");
                    return;
                case Switch s: Add(sb, s, "switch: " + (s.IsToggled ? "on" : "off")); return;
                case CheckBox c: Add(sb, c, "check: " + (c.IsChecked ? "[x]" : "[ ]")); return;
                case RadioButton r: Add(sb, r, "radio: " + (r.IsChecked ? "(o) " : "( ) ") + r.Content); return;
                case DatePicker d: Add(sb, d, "date: " + d.Date.ToString("yyyy-MM-dd")); return;
                case TimePicker t: Add(sb, t, "time: " + t.Time); return;
                case Stepper st: Add(sb, st, "stepper: " + st.Value); return;
                case WebView w:
                    var html = (w.Source as HtmlWebViewSource)?.Html ?? "";
                    sb.AppendLine("    web: " + ((w.Source as UrlWebViewSource)?.Url ?? Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), @"\s+", " ").Trim()));
                    return;
                case ListView lv: Rows(lv, sb); return;
                case ItemsView iv: Items(iv, sb); return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Walk(child, sb, quiet);
        }

        void Rows(ListView lv, StringBuilder sb)
        {
            Walk(lv.HeaderElement, sb, false);
            ITemplatedItemsList<Cell> rows = lv.TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < rows.Count; g++)
                {
                    var group = rows.GetGroup(g);
                    sb.AppendLine("  -- " + CellText(group.HeaderContent) + " --");
                    for (int i = 0; i < group.Count; i++) Row(lv, g, i, group[i], sb);
                }
            }
            else
            {
                for (int i = 0; i < rows.Count; i++) Row(lv, 0, i, rows[i], sb);
            }
            Walk(lv.FooterElement, sb, false);
        }

        void Row(ListView lv, int group, int index, Cell cell, StringBuilder sb)
        {
            Add(sb, new Action(() => lv.NotifyRowTapped(group, index, cell)), "row: " + CellText(cell));
            if (cell is ViewCell vc) Walk(vc.View, sb, true);
        }

        void Items(ItemsView iv, StringBuilder sb)
        {
            var select = iv as SelectableItemsView;
            bool selectable = select != null && select.SelectionMode != SelectionMode.None;
            foreach (var item in iv.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (!itemViews.TryGetValue(item, out var view))
                {
                    var template = iv.ItemTemplate is DataTemplateSelector ts ? ts.SelectTemplate(item, iv) : iv.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    view.Parent = iv;
                    itemViews.AddOrUpdate(item, view);
                }
                if (selectable) Add(sb, new Action(() => select.SelectedItem = item), "row: " + Caption(view) + (Equals(select.SelectedItem, item) ? " *" : ""));
                Walk(view, sb, selectable);
            }
        }

        static string LabelText(Label l) => l.FormattedText?.ToString() ?? l.Text;

        static string CellText(Cell cell) => cell switch
        {
            TextCell t => t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " - " + t.Detail),
            ViewCell v when v.View != null => Caption(v.View),
            _ => cell?.BindingContext?.ToString()
        };

        // The texts inside a view, or its image names when it has no text.
        static string Caption(Element e)
        {
            var texts = Texts(e, false).ToList();
            return string.Join(" | ", texts.Count > 0 ? texts : Texts(e, true));
        }

        static IEnumerable<string> Texts(Element e, bool images)
        {
            if (e is VisualElement ve && !ve.IsVisible) yield break;
            string text = images ? ((e as Image)?.Source as FileImageSource)?.File : e is Label l ? LabelText(l) : (e as Button)?.Text;
            if (!string.IsNullOrWhiteSpace(text)) yield return text;
            foreach (var child in ((IElementController)e).LogicalChildren)
            {
                foreach (var t in Texts(child, images)) yield return t;
            }
        }

        static string DialogText(object dialog, int more)
        {
            var sb = new StringBuilder();
            switch (dialog)
            {
                case AlertArguments a:
                    sb.AppendLine($"!! alert: {a.Title}").AppendLine(a.Message);
                    sb.AppendLine("answer: " + Numbered(new[] { a.Accept, a.Cancel }.Where(b => b != null)));
                    break;
                case ActionSheetArguments s:
                    sb.AppendLine($"!! choose: {s.Title}").AppendLine("answer: " + Numbered(Options(s)));
                    break;
                case PromptArguments p:
                    sb.AppendLine($"!! prompt: {p.Title}").AppendLine(p.Message);
                    sb.AppendLine($"answer TEXT ({p.Accept}) or cancel ({p.Cancel})" + (string.IsNullOrEmpty(p.InitialValue ?? p.Placeholder) ? "" : "; " + (p.InitialValue ?? p.Placeholder)));
                    break;
            }
            return more > 0 ? sb.AppendLine($"({more} more dialogs waiting)").ToString() : sb.ToString();
        }

        static string Numbered(IEnumerable<string> options) => string.Join("  ", options.Select((o, k) => $"{k + 1}) {o}"));

        static List<string> Options(ActionSheetArguments s) => (s.Buttons ?? Enumerable.Empty<string>()).Append(s.Destruction).Append(s.Cancel).Where(b => b != null).ToList();

        static string Choose(IList<string> options, string answer) =>
            int.TryParse(answer, out int k) && k >= 1 && k <= options.Count ? options[k - 1] : options.FirstOrDefault(o => string.Equals(o, answer?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>Answers the first waiting dialog: a button number or text, a prompt's text; null cancels.</summary>
        public bool Answer(string answer) => Loop.Invoke(() =>
        {
            if (dialogs.Count == 0) return false;
            var dialog = dialogs[0];
            var options = dialog is AlertArguments a ? new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList() : dialog is ActionSheetArguments s ? Options(s) : null;
            var choice = options == null ? answer : Choose(options, answer);
            if (answer != null && choice == null) return false;
            dialogs.RemoveAt(0);
            if (dialog is AlertArguments alert) alert.SetResult(choice != null && choice == alert.Accept);
            (dialog as ActionSheetArguments)?.SetResult(choice);
            (dialog as PromptArguments)?.SetResult(choice);
            return true;
        });

        // Runs a command on the main thread against item n of the last Render.
        void On(int n, Action<object> act) => Loop.Invoke(() =>
        {
            var item = n >= 1 && n <= items.Count ? items[n - 1] : null;
            if (item == null) Log.WriteLine("no item " + n);
            else if (item is VisualElement v && !v.IsEnabled || item is MenuItem m && !m.IsEnabled) Log.WriteLine("item " + n + " is disabled");
            else act(item);
        });

        static void Focus(VisualElement v, bool focused) => ((IElementController)v).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        static void Set(VisualElement v, BindableProperty property, object value)
        {
            Focus(v, true);
            ((IElementController)v).SetValueFromRenderer(property, value);
            Focus(v, false);
        }

        public void Tap(int n) => On(n, item =>
        {
            switch (item)
            {
                case Action row: row(); break;
                case Button b: b.SendClicked(); break;
                case ImageButton ib: ib.SendClicked(); break;
                case MenuItem mi: ((IMenuItemController)mi).Activate(); break;
                case Switch s: ((IElementController)s).SetValueFromRenderer(Switch.IsToggledProperty, !s.IsToggled); break;
                case CheckBox c: ((IElementController)c).SetValueFromRenderer(CheckBox.IsCheckedProperty, !c.IsChecked); break;
                case RadioButton r: ((IElementController)r).SetValueFromRenderer(RadioButton.IsCheckedProperty, true); break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    break;
                default: Log.WriteLine("item " + n + " does nothing on a tap"); break;
            }
        });

        /// <summary>Types into an entry/editor/search bar (focus, text, unfocus), or sets a date (yyyy-mm-dd), time or stepper.</summary>
        public void Type(int n, string text) => On(n, item =>
        {
            switch (item)
            {
                case InputView i:
                    Set(i, InputView.TextProperty, i.MaxLength >= 0 && text.Length > i.MaxLength ? text.Substring(0, i.MaxLength) : text);
                    if (i is Editor ed) ed.SendCompleted();
                    break;
                case DatePicker d when DateTime.TryParseExact(text, "yyyy-MM-dd", null, DateTimeStyles.None, out var date): Set(d, DatePicker.DateProperty, date); break;
                case TimePicker t when TimeSpan.TryParse(text, out var time): Set(t, TimePicker.TimeProperty, time); break;
                case Stepper s when double.TryParse(text, out var value): Set(s, Stepper.ValueProperty, value); break;
                default: Log.WriteLine("item " + n + " takes no such text"); break;
            }
        });

        /// <summary>The keyboard's done/search key on an entry or search bar.</summary>
        public void Enter(int n) => On(n, item =>
        {
            if (item is Entry e) e.SendCompleted();
            else if (item is SearchBar s) s.OnSearchButtonPressed();
            else Log.WriteLine("item " + n + " has no done key");
        });

        /// <summary>Picks choice k (from 1) of a picker.</summary>
        public void Pick(int n, int k) => On(n, item =>
        {
            if (item is Picker p && k >= 1 && k <= p.Items.Count) Set(p, Picker.SelectedIndexProperty, k - 1);
            else Log.WriteLine("item " + n + " has no choice " + k);
        });

        public void Toggle(int n) => Tap(n);

        /// <summary>The back key: dismisses a dialog, else goes to the pages (pop, close the menu), else leaves the app.</summary>
        public void Back()
        {
            if (Loop.Invoke(() => dialogs.Count) > 0)
            {
                Answer(null);
                return;
            }
            // The flyout renderer closes an open menu first.
            bool closed = Loop.Invoke(() =>
            {
                var open = Chain(Top, true).OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented);
                if (open != null) open.IsPresented = false;
                return open != null;
            });
            if (closed) return;
            if (!Loop.Invoke(() => Top?.SendBackButtonPressed() ?? false))
            {
                Log.WriteLine("[back] the app goes to the background");
                Sleep();
            }
        }

        public void Menu() => Loop.Invoke(() =>
        {
            var f = Chain(Top, false).OfType<FlyoutPage>().LastOrDefault();
            if (f == null) Log.WriteLine("no menu on this page");
            else f.IsPresented = !f.IsPresented;
        });

        public void Tab(int n) => Loop.Invoke(() =>
        {
            var t = Chain(Top, true).OfType<TabbedPage>().LastOrDefault();
            if (t == null || n < 1 || n > t.Children.Count) Log.WriteLine("no tab " + n);
            else t.CurrentPage = t.Children[n - 1];
        });

        public const string Help = "commands: tap N, type N TEXT, date N yyyy-mm-dd, enter N, pick N K, toggle N, back, menu, tab N, answer X, cancel, sleep, resume, show, quit";

        /// <summary>Runs one typed command; false on quit.</summary>
        public bool Command(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var args = rest.Split(' ', 2);
            int N() => int.Parse(args[0]);
            string Arg() => args.Length > 1 ? args[1] : "";
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "tap": Tap(N()); break;
                    case "toggle": Toggle(N()); break;
                    case "type": case "date": Type(N(), Arg()); break;
                    case "enter": Enter(N()); break;
                    case "pick": Pick(N(), int.Parse(Arg())); break;
                    case "back": Back(); break;
                    case "menu": Menu(); break;
                    case "tab": Tab(N()); break;
                    case "answer": if (!Answer(rest)) Log.WriteLine("no dialog has that answer"); break;
                    case "cancel": Answer(null); break;
                    case "sleep": Sleep(); break;
                    case "resume": Resume(); break;
                    case "show": case "": break;
                    case "quit": return false;
                    default: Log.WriteLine(Help); break;
                }
            }
            catch (FormatException)
            {
                Log.WriteLine(Help);
            }
            return true;
        }
    }
}
