/*
 * Startup gate page that decides where the app goes first. The constructor runs HasNewVersion in
 * the background, which compares a version read from the Firebase "Domain" node with the installed
 * version and stores the result in hasNewVersion. CheckCredentials runs only after that check and
 * reads the flag. If the app is outdated, the user can open the store page or the process is
 * killed. Otherwise a saved "father.txt" user is restored and GetStudents logs in and fills
 * students, which is then handed to StudentListPage. With no saved file, the login page replaces
 * this one.
 */
using Acr.UserDialogs;
using Firebase.Database;
using Firebase.Database.Query;
using CalneRix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitiatePage : ContentPage
    {
        /// <summary>
        /// Set only by HasNewVersion and false by default, so a failed version check lets startup
        /// continue to the credential step.
        /// </summary>
        bool hasNewVersion;
        /// <summary>
        /// GetStudents replaces this whole collection with the Login result, and
        /// ShowStudentListPage passes on whichever instance is held at that moment.
        /// </summary>
        ObservableCollection<StudentView.Student> students = new ObservableCollection<StudentView.Student>();
        public InitiatePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // ContinueWith runs CheckCredentials once the version check ends, whether it completed
            // or faulted, so CheckCredentials never reads the flag before it has been set.
            Task.Run(async () =>
            {
                await HasNewVersion();
            }).ContinueWith((x) =>
            {
                CheckCredentials();
            });
        }
        /// <summary>
        /// This runs on a thread-pool continuation, so every UI action below is sent to the main
        /// thread.
        /// </summary>
        async void CheckCredentials()
        {
            if (hasNewVersion)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // DisplayAlert returns true when the first of the two buttons is chosen, which
                    // opens the store page; the other button ends the process.
                    var res = await DisplayAlert("تنبيه", "يجب تحديث التطبيق للاصدار الاخير", "تحديث", "الغاء");
                    if (res)
                    {
                        string url;
                        // Any platform other than Android gets the second link.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            url = "https://play.google.com/store/apps/details?id=com.zaldenix.studentmonitor";
                        }
                        else
                        {
                            url = "https://apps.apple.com/us/app/المناهل-سكولر/id1603001682";
                        }
                        await Browser.OpenAsync(url, BrowserLaunchMode.External);
                    }
                    else
                    {
                        CloseApp();
                    }
                });
                // Returning here means an outdated app never loads the saved user or logs in.
                return;
            }
            // A saved file means an earlier login; its JSON text is turned back into a User and
            // kept in App.Father for GetStudents to use.
            if (DependencyService.Get<IFileService>().IsFileExist("father.txt"))
            {
                App.Father = JsonConvert.DeserializeObject<User>(DependencyService.Get<IFileService>().GetUserFile("father.txt"));
                // The student list page is shown after GetStudents ends. Every failure path in
                // GetStudents kills the process, so that page is reached only with a usable list.
                await Task.Run(async () =>
                {
                    await GetStudents();
                })
                .ContinueWith((x) =>
                {
                    ShowStudentListPage();
                });
            }
            else
            {
                ShowLoginPage();
            }
        }
        public async Task HasNewVersion()
        {
            // Disposing the loading dialog at the end of the using block hides it, whichever way
            // the method exits.
            using (UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Black))
            {
                await Task.Delay(100);
                try
                {
                    // Only the first child under "Domain" is read. If there is none, myVersion is
                    // null, the next access throws, and the catch below handles it.
                    var myVersion = (await new FirebaseClient(WebService.FIREBASE_ADDRESS).Child("Domain")
                        .OnceAsync<AppVersion>()).FirstOrDefault();
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // The parse uses the invariant culture, so a dot is the decimal separator
                        // on any device locale; for example, remote "2.1" against an installed 2.0
                        // sets the flag to true.
                        if (float.Parse(myVersion.Object.Version, CultureInfo.InvariantCulture) > App.GetAndroidVersion())
                        {
                            hasNewVersion = true;
                            return;
                        }
                        hasNewVersion = false;
                        return;
                    }
                    else
                    {
                        if (float.Parse(myVersion.Object.VersionIOS, CultureInfo.InvariantCulture) > App.GetIOSVersion())
                        {
                            hasNewVersion = true;
                            return;
                        }
                        hasNewVersion = false;
                        return;
                    }
                }
                catch
                {
                    // Any failure here, whether network, missing node or bad number, only shows an
                    // alert, and hasNewVersion keeps its earlier value.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ اثناء الاتصال", "ok");
                    });

                }
            }
        }
        void ShowStudentListPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Inserting the new page below this one and then popping replaces the splash, so
                // Back cannot return to it.
                Navigation.InsertPageBefore(new StudentListPage(students), this);
                Navigation.PopAsync();
            });
        }
        void ShowLoginPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.InsertPageBefore(new UserViews.LoginPage(), this);
                Navigation.PopAsync();
            });

        }
        /// <summary>
        /// Checks connectivity, then logs in with the saved credentials after trimming them. Login
        /// signals its outcome through a null result, an empty list, or a status text in the first
        /// item's Msg, and every outcome except a normal list shows an alert and ends the process.
        /// </summary>
        async Task GetStudents()
        {
            using (UserDialogs.Instance.Loading("جار تسجيل الدخول....", null, null, true, MaskType.Black))
            {
                await Task.Delay(100);
                if (!await App.IsConnected())
                {
                    await BeginInvokeOnMainThreadAsync(() => DisplayAlert("تنبيه", App.errorMessage, "ok").ContinueWith(x => CloseApp()));
                    CloseApp();
                };
                students = await new WebService().Login(App.Father.Father_ID.Trim(), App.Father.Father_Pass.Trim());
                if (students == null)
                {
                    await BeginInvokeOnMainThreadAsync(() => DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok"));
                    CloseApp();
                }
                else if (students.Count == 0)
                {
                    await BeginInvokeOnMainThreadAsync(() => DisplayAlert("تنبيه", "لا يوجد طلبة", "ok"));
                    CloseApp();
                }
                else if (students[0].Msg != null)
                {
                    if (students[0].Msg == "NO_STUDENTS")
                    {
                        await BeginInvokeOnMainThreadAsync(() => DisplayAlert("تنبيه", "لا يوجد طلبة", "ok"));
                        CloseApp();
                    }
                    else if (students[0].Msg == "INVALID_FATHER")
                    {
                        await BeginInvokeOnMainThreadAsync(() => DisplayAlert("تنبيه", "اسم المستخدم أو كلمة المرور غير صحيحة", "ok"));
                        CloseApp();
                    }
                    else
                    {
                        // An unrecognised status ends the app without showing any message.
                        CloseApp();
                    }
                }

            }
        }

        /// <summary>
        /// Kills the current process at once. The Action&lt;Task&gt; return type lets it be used
        /// inside a ContinueWith lambda.
        /// </summary>
        private Action<Task> CloseApp()
        {
            Process.GetCurrentProcess().Kill();
            return null;
        }
        /// <summary>
        /// Wraps the callback-style BeginInvokeOnMainThread in a Task that can be awaited. The Task
        /// completes with true when the given work finishes, or becomes faulted with that work's
        /// exception.
        /// </summary>
        private Task<bool> BeginInvokeOnMainThreadAsync(Func<Task> task)
        {
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await task();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs.Task;
        }
    }
}
