// Stand-in for Acr.UserDialogs, which no registry serves here: the loading line and the toast,
// printed on the text screen.
using System;
using System.Drawing;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear }

    public class ToastConfig
    {
        public string Message { get; }

        public ToastConfig(string message) { Message = message; }

        /// <summary>
        /// The duration is ignored here, and so is the colour below, where Acr.UserDialogs keeps
        /// both on the config.
        /// </summary>
        public ToastConfig SetDuration(int millis) { return this; }

        public ToastConfig SetBackgroundColor(Color color) { return this; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public IDisposable Loading(string title, Action onCancel, string cancelText, bool show, MaskType maskType)
        {
            Console.WriteLine("[loading] " + title);
            return new LoadingLine(title);
        }

        public void Toast(ToastConfig config)
        {
            Console.WriteLine("[toast] " + config.Message);
        }

        class LoadingLine : IDisposable
        {
            readonly string title;

            public LoadingLine(string title) { this.title = title; }

            public void Dispose() { Console.WriteLine("[loading done] " + title); }
        }
    }
}
