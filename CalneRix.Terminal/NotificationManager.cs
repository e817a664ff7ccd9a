using System;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

[assembly: Dependency(typeof(CalneRix.Terminal.NotificationManager))]
[assembly: Dependency(typeof(CalneRix.Terminal.Subscribe))]

namespace CalneRix.Terminal
{
    /// <summary>A notification is a line on the screen, at notifyTime when one is given.</summary>
    public class NotificationManager : INotificationManager
    {
        public event EventHandler NotificationReceived;

        public void Initialize()
        {
            // The screen needs no notification channel.
        }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            if (notifyTime > DateTime.Now)
                Task.Delay(notifyTime.Value - DateTime.Now).ContinueWith(_ => SendNotification(title, message));
            else
                Console.WriteLine($"[notification] {title}: {message}");
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(null, new NotificationEventArgs { Title = title, Message = message });
        }
    }

    /// <summary>Subscribes the app to the push service's topic "all".</summary>
    public class Subscribe : ISubscribe
    {
        string ISubscribe.Subscribe()
        {
            CrossFirebasePushNotification.Current.Subscribe("all");
            return "Done";
        }
    }
}
