// Stand-in for the phone's screen and its renderers: starts App as LoadApplication does, sends
// Appearing and Disappearing as the page on top changes, draws that page as text with a number
// on each thing a finger can use, and carries out the user's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Octane.Xamarin.Forms.VideoPlayer;
using Xamarin.Forms;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace FendeLor.Host
{
    public class Phone
    {
        readonly List<Action<string>> actions = new List<Action<string>>();
        StringBuilder text;
        int depth;
        Page shown;

        public App App { get; private set; }

        static Phone current;

        /// <summary>A new App on the phone's platform, started and showing its first page in
        /// place of the app shown before.</summary>
        public static Phone Start()
        {
            Platform.Init();
            var phone = new Phone();
            Platform.Run(() =>
            {
                current?.shown?.SendDisappearing();
                current = phone;
                phone.App = new App();
                phone.App.SendStart();
                phone.TopPage();
            });
            return phone;
        }

        public NavigationPage Navigation => (NavigationPage)App.MainPage;

        /// <summary>The page on top: the top modal page, else the navigation page's current page,
        /// else the selected tab's page. Sends Appearing and Disappearing as it changes.</summary>
        public Page TopPage() => Platform.Run(() =>
        {
            var page = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? Navigation.CurrentPage;
            if (page is TabbedPage tabs)
                page = tabs.CurrentPage is NavigationPage nav ? nav.CurrentPage : tabs.CurrentPage;
            // Appearing and Disappearing go out only when TopPage runs, so a page pushed between
            // two calls gets Appearing at the next Show or command rather than as it is pushed.
            if (page != shown)
            {
                shown?.SendDisappearing();
                shown = page;
                page.SendAppearing();
            }
            return page;
        });

        TabbedPage ShownTabs => App.MainPage.Navigation.ModalStack.Count == 0 ? Navigation.CurrentPage as TabbedPage : null;

        /// <summary>Carries out one command line; returns an error text, or null.</summary>
        public string Command(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            if (words[0] == "wait" && words.Length > 1 && double.TryParse(words[1], out var seconds))
            {
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
                return null;
            }
            return Platform.Run(() =>
            {
                switch (words[0])
                {
                    case "show":
                        return null;
                    case "tap":
                    case "type":
                        Show();
                        if (words.Length < 2 || !int.TryParse(words[1], out var n) || n < 1 || n > actions.Count)
                            return "no such number";
                        // A tap passes null, so entries and search bars keep their text; type with
                        // no text passes an empty string.
                        actions[n - 1](words[0] == "tap" ? null : words.Length > 2 ? words[2] : "");
                        return null;
                    case "refresh":
                        var list = Find<ListView>(TopPage()).FirstOrDefault(l => l.RefreshCommand != null);
                        if (list != null)
                            list.BeginRefresh();
                        else if (Find<RefreshView>(TopPage()).FirstOrDefault() is RefreshView refresh)
                            refresh.IsRefreshing = true;
                        else
                            return "nothing to refresh here";
                        return null;
                    case "tab":
                        var tab = ShownTabs?.Children.FirstOrDefault(p => p.Title == string.Join(" ", words.Skip(1)));
                        if (tab == null)
                            return "no such tab on screen";
                        ShownTabs.CurrentPage = tab;
                        return null;
                    case "back":
                        if (App.MainPage.Navigation.ModalStack.Count > 0)
                            App.MainPage.Navigation.PopModalAsync();
                        else
                            Navigation.PopAsync();
                        return null;
                    default:
                        return "commands: tap N, type N text, refresh, tab NAME, back, wait SECONDS, show, quit";
                }
            });
        }

        static IEnumerable<T> Find<T>(Element element) where T : Element
        {
            if (element is T found)
                yield return found;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var inner in Find<T>(child))
                    yield return inner;
        }

        /// <summary>The page on top drawn as text, in layout order.</summary>
        public string Show() => Platform.Run(() =>
        {
            var page = TopPage();
            actions.Clear();
            text = new StringBuilder();
            depth = 0;
            Line("=== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ===");
            if (ShownTabs is TabbedPage tabs)
                Line("tabs: " + string.Join("  ", tabs.Children.Select(p => p == tabs.CurrentPage ? "[" + p.Title + "]" : p.Title)));
            Draw(page);
            return text.ToString();
        });

        void Line(string s) => text.Append(new string(' ', depth * 2)).AppendLine(s);

        string Tappable(Action<string> action)
        {
            actions.Add(action);
            return "[" + actions.Count + "] ";
        }

        static string Source(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : "";

        void Gestures(View view, string what)
        {
            // Only the first TapGestureRecognizer is used, where a device would fire each one
            // attached to the view.
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            Line((tap == null ? "" : Tappable(_ => tap.SendTapped(view))) + what);
        }

        void Draw(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Map map:
                    var centre = map.VisibleRegion?.Center;
                    Line(FormattableString.Invariant($"map centre {centre?.Latitude},{centre?.Longitude}"));
                    foreach (var pin in map.Pins)
                        Line(Tappable(_ => pin.SendTap()) + FormattableString.Invariant($"pin {pin.Label} ({pin.Position.Latitude},{pin.Position.Longitude}){(pin.Icon == null ? "" : " " + pin.Icon.Id)}"));
                    return;
                case VideoPlayer video:
                    // Tapping the video raises Completed at once, standing for playback reaching
                    // its end.
                    Line(Tappable(_ => video.SendCompleted()) + "video " + video.Source?.Name);
                    return;
                case CheckBox box:
                    Line(Tappable(_ => box.IsChecked = !box.IsChecked) + (box.IsChecked ? "[x] " : "[ ] ") + box.Text);
                    return;
                case Label label when label.FormattedText != null:
                    foreach (var span in label.FormattedText.Spans)
                    {
                        var tap = span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                        Line((tap == null ? "" : Tappable(_ => tap.SendTapped(label))) + span.Text);
                    }
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        Gestures(label, label.Text);
                    return;
                case Button button:
                    Line(Tappable(_ => { if (button.IsEnabled) button.SendClicked(); }) + "button " + button.Text + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case ImageButton imageButton:
                    // The tap clicks whatever IsEnabled says, unlike a disabled ImageButton on a
                    // device, which ignores touches.
                    Line(Tappable(_ => imageButton.SendClicked()) + "button " + Source(imageButton.Source));
                    return;
                case Image image:
                    Gestures(image, "image " + Source(image.Source));
                    return;
                case SearchBar search:
                    Line(Tappable(s => { search.Text = s ?? search.Text; search.OnSearchButtonPressed(); }) + "search: " + (string.IsNullOrEmpty(search.Text) ? search.Placeholder : search.Text));
                    return;
                case Entry entry:
                    Line(Tappable(s => { entry.Text = s ?? entry.Text; entry.SendCompleted(); }) + "entry: " + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text));
                    return;
                case ListView list:
                    Items(list.ItemsSource, list.ItemTemplate, null, item => list.SelectedItem = item);
                    return;
                case CarouselView carousel:
                    // A carousel gets no tap action, so it can't be swiped here; only the item at
                    // Position is marked with >.
                    Items(carousel.ItemsSource, carousel.ItemTemplate, carousel.EmptyView, null, carousel.Position);
                    return;
                case SelectableItemsView collection:
                    Items(collection.ItemsSource, collection.ItemTemplate, collection.EmptyView, item => collection.SelectedItem = item);
                    return;
            }
            depth++;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Draw(child);
            depth--;
        }

        void Items(IEnumerable source, DataTemplate template, object empty, Action<object> select, int current = -1)
        {
            var items = source?.Cast<object>().ToList() ?? new List<object>();
            if (items.Count == 0 && empty is Element emptyView)
                Draw(emptyView);
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var content = template.CreateContent();
                // Each item gets a fresh view from its template, with no cell reuse, and every
                // item is drawn however long the list is.
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                Line((select == null ? "" : Tappable(_ => select(item))) + (i == current ? "> item" : "- item"));
                depth++;
                Draw(view);
                depth--;
            }
        }
    }
}
