// The app's own start on this machine, in the place of CalneRix.Android's MainActivity: the phone
// stand-in, the settings, the background new-data check, and the app handed to the platform.
using System;
using CalneRix.Phone;

namespace CalneRix.Terminal
{
    public static class Program
    {
        public static void Main()
        {
            var server = (Environment.GetEnvironmentVariable("CALNERIX_SERVER") ?? "http://127.0.0.1:5080/").TrimEnd('/') + "/";
            WebService.SERVER_ADDRESS = server + "Service1.svc/";
            WebService.CONNECTIVITY_ADDRESS = server;
            WebService.FIREBASE_ADDRESS = server;
            Screen.Run(() =>
            {
                var app = new App();
                NewDataCheck.Start();
                return app;
            }, Console.In);
        }
    }
}
