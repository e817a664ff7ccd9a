// Stand-in for the phone's screen and touch (the renderers of Xamarin.Forms.Platform.Android): the
// current page printed as text after each navigation and each command, its interactive elements
// numbered, and typed commands in the place of touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CalneRix.Phone
{
    public static class Screen
    {
        static readonly MainLoop loop = new MainLoop();
        static readonly List<object> touchable = new List<object>();
        static readonly Queue<AlertArguments> alerts = new Queue<AlertArguments>();
        static int renderPending;

        const string Help = "commands: type N text | tap N | accept | cancel | back | push TOPIC TITLE|BODY | token | quit";

        /// <summary>
        /// Starts the phone: the app that createApp makes is shown, the lines of input are its
        /// touches, and the main loop runs on this thread until quit or the end of input.
        /// </summary>
        public static void Run(Func<Application> createApp, TextReader input)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Device.PlatformServices = new PhonePlatform(loop);
            MessagingCenter.Subscribe<Page, AlertArguments>(loop, Page.AlertSignalName, (page, alert) =>
            {
                lock (alerts) alerts.Enqueue(alert);
                var buttons = alert.Accept == null ? alert.Cancel : $"accept: {alert.Accept} / cancel: {alert.Cancel}";
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message} ({buttons})");
            });
            loop.Post(() =>
            {
                var app = createApp();
                if (app.MainPage is NavigationPage navigation)
                {
                    navigation.Pushed += (s, e) => RequestRender();
                    navigation.Popped += (s, e) => RequestRender();
                    navigation.PoppedToRoot += (s, e) => RequestRender();
                }
                app.SendStart();
                RequestRender();
            });
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    var command = line.Trim();
                    loop.Post(() => Command(command));
                }
                loop.Post(loop.Quit);
            }) { IsBackground = true }.Start();
            loop.Run();
        }

        static void RequestRender()
        {
            if (Interlocked.Exchange(ref renderPending, 1) == 0)
                loop.Post(() => { renderPending = 0; Render(); });
        }

        static void Render()
        {
            var root = Application.Current.MainPage;
            // Only the navigation stack's current page is shown, so pages pushed modally never
            // appear here, though Android draws them over it.
            var page = root is NavigationPage navigation ? navigation.CurrentPage : root;
            root.IsPlatformEnabled = page.IsPlatformEnabled = true;
            touchable.Clear();
            var screen = new StringBuilder($"== {page.Title} ({page.GetType().Name}) ==\n");
            foreach (var item in page.ToolbarItems)
                Touchable(screen, item, "menu: " + item.Text);
            Walk(page, screen);
            Console.Write(screen.ToString());
        }

        static void Touchable(StringBuilder screen, object element, string text)
        {
            touchable.Add(element);
            screen.Append($"  [{touchable.Count}] {text}\n");
        }

        static void Walk(Element element, StringBuilder screen)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            // Only labels, entries, check boxes, buttons, image buttons and list views are drawn.
            // Other controls, such as a Picker or an Editor, are neither drawn nor touchable here,
            // while Android renders each one.
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text)) screen.Append($"  {label.Text}\n");
                    return;
                case Entry entry:
                    var text = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Touchable(screen, entry, $"entry ({entry.Placeholder}): {text}");
                    return;
                case CheckBox checkBox:
                    Touchable(screen, checkBox, checkBox.IsChecked ? "[x]" : "[ ]");
                    return;
                case Button button:
                    Touchable(screen, button, "button: " + button.Text);
                    return;
                case ImageButton imageButton:
                    Touchable(screen, imageButton, "image button: " + (imageButton.Source as FileImageSource)?.File);
                    return;
                case ListView list:
                    var index = 0;
                    foreach (var item in list.ItemsSource ?? new object[0])
                    {
                        var row = new StringBuilder();
                        // A row gets text only from a ViewCell template, so a TextCell, or no
                        // template at all, gives a row with no text. Android shows the cell, or
                        // the item's ToString when there is no template.
                        if (list.ItemTemplate?.CreateContent() is ViewCell cell)
                        {
                            cell.BindingContext = item;
                            Walk(cell.View, row);
                        }
                        var labels = row.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim());
                        Touchable(screen, (list, index++), "row: " + string.Join(" | ", labels));
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, screen);
        }

        static void Command(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            object target = null;
            if (words.Length > 1 && int.TryParse(words[1], out var number) && number >= 1 && number <= touchable.Count)
                target = touchable[number - 1];
            switch (words.FirstOrDefault())
            {
                case "type" when target is Entry entry:
                    entry.Text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap" when target is CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    break;
                case "tap" when target is IButtonController button:
                    button.SendClicked();
                    break;
                case "tap" when target is IMenuItemController item:
                    item.Activate();
                    break;
                case "tap" when target is ValueTuple<ListView, int> row:
                    row.Item1.NotifyRowTapped(row.Item2, null);
                    break;
                case "accept":
                case "cancel":
                    AlertArguments alert;
                    lock (alerts) alert = alerts.Count > 0 ? alerts.Dequeue() : null;
                    if (alert == null) Console.WriteLine("[no alert to answer]");
                    else alert.SetResult(words[0] == "accept" && alert.Accept != null);
                    break;
                case "back":
                    // The result is ignored, so back on the root page leaves the app running,
                    // where Android would finish or background the activity.
                    Application.Current.MainPage.SendBackButtonPressed();
                    break;
                case "push" when words.Length > 2:
                    var message = words[2].Split('|', 2);
                    if (!CrossFirebasePushNotification.Current.Deliver(words[1], message[0].Trim(), message.Length > 1 ? message[1].Trim() : ""))
                        Console.WriteLine("[push] no subscriber to " + words[1]);
                    return;
                case "token":
                    Console.WriteLine("[push] new token " + CrossFirebasePushNotification.Current.RefreshToken());
                    return;
                case "quit":
                    loop.Quit();
                    return;
                case "":
                    return;
                default:
                    Console.WriteLine(Help);
                    return;
            }
            RequestRender();
        }
    }
}
