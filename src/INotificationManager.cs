/*
 * Contract for notifications: an initialize step, sending a titled message now or at an optional
 * time, receiving one, and a received event.
 */
using System;

namespace CalneRix
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message);
    }
}
