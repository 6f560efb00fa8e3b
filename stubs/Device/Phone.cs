// Stand-in for the phone: it starts the MainLauncher activity of the Android head, runs the app's
// work on its one main thread (this SynchronizationContext), shows the screen as text, and takes a
// person's commands: tab, tap, type, pick, answer, back, network, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn
{
    public class Phone : SynchronizationContext, IDisposable
    {
        // How long the phone waits for a running handler (a web request, say) before it shows the screen.
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        int handlersRunning;

        // One thing on the screen: its line, and the list row it stands in, if any.
        class Shown
        {
            public Element Element;
            public string Line;
            public ListView List;
            public int Row;
        }

        public Phone()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            Type launcher = Assembly.Load("CrimeFreeLandaria.Droid").GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            MethodInfo onCreate = typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic);
            OnMainThread(() => onCreate.Invoke(Activator.CreateInstance(launcher), new object[] { null }));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        /// <summary>
        /// The base SynchronizationContext sends a posted callback to the thread pool. This one
        /// only queues it, and it runs later, one at a time, on the thread inside OnMainThread.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => work.Add(() => callback(state));
        /// <summary>
        /// The base class returns a new SynchronizationContext; returning the phone keeps every
        /// copy posting to the same queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
        // An async void event handler starts and ends with these.
        public override void OperationStarted() => Interlocked.Increment(ref handlersRunning);
        /// <summary>
        /// The base OperationStarted and OperationCompleted do nothing. Here they count running
        /// handlers, and completing one queues an empty action so that OnMainThread, waiting on the
        /// queue, wakes and checks the count again.
        /// </summary>
        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref handlersRunning);
            work.Add(() => { });
        }

        /// <summary>
        /// Runs one command, then the app's work until it is idle, and returns the screen.
        /// </summary>
        public string Do(string command)
        {
            string[] words = command.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            string[] nameAndText = rest.Split(' ', 2);
            string text = nameAndText.Length > 1 ? nameAndText[1] : "";
            string problem = null;
            OnMainThread(() => problem = Run(words[0], rest, nameAndText[0], text));
            return (problem == null ? "" : "(" + problem + ")\n") + Screen();
        }

        string Run(string verb, string rest, string name, string text)
        {
            switch (verb)
            {
                case "tab":
                    Page tab = (CurrentPage(out _) as TabbedPage)?.Children.FirstOrDefault(c => c.Title == rest);
                    if (tab == null)
                        return "no tab " + rest;
                    ((TabbedPage)tab.Parent).CurrentPage = tab;
                    return null;
                case "tap":
                    return Tap(rest);
                case "type":
                    if (!(Find(name)?.Element is InputView input))
                        return "nothing to type in: " + name;
                    input.Text = text;
                    return null;
                case "pick":
                    if (!(Find(name)?.Element is Picker picker) || !picker.Items.Contains(text))
                        return "nothing to pick: " + rest;
                    picker.SelectedItem = text;
                    return null;
                case "answer":
                    if (alerts.Count == 0 || (rest != alerts[0].Accept && rest != alerts[0].Cancel))
                        return "no alert with the button " + rest;
                    AlertArguments alert = alerts[0];
                    alerts.RemoveAt(0);
                    alert.SetResult(rest == alert.Accept);
                    return null;
                case "back":
                    Application.Current.MainPage.SendBackButtonPressed();
                    return null;
                case "network":
                    Xamarin.Essentials.Platform.NetworkOn = rest == "on";
                    return null;
                default:
                    return "unknown command " + verb;
            }
        }

        string Tap(string nameOrText)
        {
            Shown shown = Find(nameOrText) ?? Screenful().FirstOrDefault(s => s.Line.Contains(nameOrText));
            if (shown == null)
                return "nothing to tap: " + nameOrText;
            if (shown.List != null)
                shown.List.NotifyRowTapped(shown.Row, null);
            else if (shown.Element is Button button)
                button.SendClicked();
            else
            {
                for (Element e = shown.Element; e != null; e = e.Parent)
                {
                    var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped((View)e);
                        return null;
                    }
                }
                return "nothing happens on " + nameOrText;
            }
            return null;
        }

        Shown Find(string name) => Screenful().FirstOrDefault(s => s.Element.StyleId == name);

        void OnMainThread(Action action)
        {
            SynchronizationContext before = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                // Until no handler runs, or the ones that do wait on an alert.
                while (true)
                {
                    EnablePages();
                    if (!work.TryTake(out Action next) && !(handlersRunning > 0 && alerts.Count == 0 && work.TryTake(out next, Patience)))
                        return;
                    next();
                }
            }
            finally
            {
                SetSynchronizationContext(before);
            }
        }

        // A page sends its alerts only once it is on a platform.
        void EnablePages()
        {
            var pages = new Stack<Page>(new[] { Application.Current.MainPage });
            while (pages.Count > 0)
            {
                Page page = pages.Pop();
                page.IsPlatformEnabled = true;
                foreach (Page child in ((IElementController)page).LogicalChildren.OfType<Page>())
                    pages.Push(child);
            }
        }

        Page CurrentPage(out View titleView)
        {
            Page page = Application.Current.MainPage;
            titleView = null;
            if (page is NavigationPage navigation)
            {
                page = navigation.CurrentPage;
                titleView = NavigationPage.GetTitleView(page);
            }
            return page;
        }

        // What the current page shows, in order.
        IEnumerable<Shown> Screenful()
        {
            Page page = CurrentPage(out _);
            return Walk(page is TabbedPage tabs ? tabs.CurrentPage : page, null, 0);
        }

        IEnumerable<Shown> Walk(Element element, ListView list, int row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            string name = string.IsNullOrEmpty(element.StyleId) ? "" : " " + element.StyleId;
            string line = element switch
            {
                Label label => "Label" + name + ": " + label.Text,
                Image image => "Image" + name + ": " + (image.Source as FileImageSource)?.File,
                Button button => "Button" + name + ": " + button.Text + (button.IsEnabled ? "" : " (off)"),
                Editor editor => "Editor" + name + ": " + editor.Text + " (" + editor.Placeholder + ")",
                Picker picker => "Picker" + name + ": " + picker.SelectedItem + " (" + picker.Title + ")",
                _ => null
            };
            if (line != null)
                yield return new Shown { Element = element, Line = line, List = list, Row = row };
            if (element is ListView listView)
            {
                var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    Shown[] parts = Walk(cells[i], listView, i).ToArray();
                    yield return new Shown { Element = cells[i], Line = "Row " + (i + 1) + ": " + string.Join(" | ", parts.Select(p => p.Line)), List = listView, Row = i };
                }
                yield break;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (Shown shown in Walk(child, list, row))
                    yield return shown;
        }

        /// <summary>
        /// The title bar, the tabs with the current one marked, the current page, what the phone was
        /// asked to open, and the open alert.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            Page page = CurrentPage(out View titleView);
            if (titleView != null)
                screen.AppendLine("== " + string.Join(" ", Walk(titleView, null, 0).Select(s => s.Element).OfType<Label>().Select(l => l.Text)) + " ==");
            if (page is TabbedPage tabs)
                screen.AppendLine("Tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
            foreach (Shown shown in Screenful().Where(s => s.List == null || s.Element is Cell))
                screen.AppendLine(shown.Line);
            foreach (string uri in Xamarin.Essentials.Platform.Opened)
                screen.AppendLine("Phone opens: " + uri);
            Xamarin.Essentials.Platform.Opened.Clear();
            if (alerts.Count > 0)
                screen.AppendLine("ALERT " + alerts[0].Title + ": " + alerts[0].Message + " " + string.Join(" ", new[] { alerts[0].Accept, alerts[0].Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
            return screen.ToString();
        }
    }
}
