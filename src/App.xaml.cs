/*
 * Sets up the app: it shows a navigation page rooted at InitiatePage, runs the push subscription
 * on a background thread, and wires Firebase handlers for token refresh and incoming messages.
 * Static fields such as Father, BackgroundData and errorMessage are shared with other pages.
 * IsConnected reports reachability and leaves the failure text in errorMessage. SerializeData
 * saves BackgroundData to data.txt as JSON.
 */
using CalneRix.Models;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace CalneRix
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared list that SerializeData writes out; it is null until something assigns it.
        /// </summary>
        public static List<BackgroundData> BackgroundData;
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new InitiatePage()) { BarTextColor = Color.White, BarBackgroundColor = Color.FromHex("#258bc2") };
            // Runs on a thread-pool thread so the constructor is not held up by the subscription
            // call. The task is not awaited.
            Task.Run(() =>
            {
     
                    InitializeSubscriptions();
             
            });

            CrossFirebasePushNotification.Current.OnTokenRefresh += async (source, e) =>
            {
                // The refreshed token is stored under whatever fatherNo App.Father holds at the
                // moment the event fires.
                await new WebService().SaveUserToken(e.Token, App.Father.fatherNo);
            };
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, d) =>
            {
                // Reads the "title" and "body" keys from the payload and passes them on to the
                // platform notification service.
                DependencyService.Get<INotificationManager>().SendNotification(d.Data["title"].ToString(), d.Data["body"].ToString());
            };
            

        }
        private void InitializeSubscriptions()
        {
            // subbed.txt acts as a marker. Subscribe is retried on each launch until it returns
            // "Done" once; after that the file exists and the call is skipped.
            if (!DependencyService.Get<IFileService>().IsFileExist("subbed.txt"))
            {
                if(DependencyService.Get<ISubscribe>().Subscribe() == "Done")
                {
                    DependencyService.Get<IFileService>().WriteUserFile("ok", "subbed.txt");
                }
            }
        }
        /// <summary>
        /// Holds the last failure text from IsConnected. A successful check does not clear it.
        /// </summary>
        public static string errorMessage = "";
        public static User Father = new User();
        public static float GetAndroidVersion()
        {
            return 2.4f;
        }
        public static float GetIOSVersion()
        {
            return 2.4f;
        }
        /// <summary>
        /// Returns true only when the device reports internet access and a GET to
        /// CONNECTIVITY_ADDRESS succeeds within 10 seconds. Otherwise it sets one message for
        /// having no network and another for a server failure.
        /// </summary>
        public static async Task<bool> IsConnected()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    Uri uri = new Uri(WebService.CONNECTIVITY_ADDRESS);
                    using HttpResponseMessage response = await client.GetAsync(uri);

                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        errorMessage = "فشل الاتصال بالخادم، يرجى التحقق من اتصالك بالإنترنت أو اعادة المحاولة لاحقا.";
                        return false;
                    }
                }
                catch
                {
                    // Timeouts and network errors from GetAsync surface as exceptions and end up
                    // here.
                    errorMessage = "فشل الاتصال بالخادم، يرجى التحقق من اتصالك بالإنترنت أو اعادة المحاولة لاحقا.";
                    return false;
                }
            }
            else
            {
                errorMessage = "الرجاء الاتصال بالوايفاي أو بيانات الهاتف.";
                return false;
            }
        }
        protected override void OnStart()
        {
            // Handle when your app starts

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
        public static string connectionString = "";
        public static void SerializeData()
        {
            // A null list serializes as "null", and data.txt is overwritten each time.
            var jsonData = JsonConvert.SerializeObject(BackgroundData);
            DependencyService.Get<IFileService>().WriteUserFile(jsonData, "data.txt");
        }
    }
}
