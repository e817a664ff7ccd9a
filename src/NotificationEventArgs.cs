using System;

namespace CalneRix
{
    /// <summary>
    /// Event data carrying a notification's title and message text.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
