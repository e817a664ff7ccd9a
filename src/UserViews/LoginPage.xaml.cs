/*
 * Checks that both fields hold text, calls WebService().Login under a loading dialog, then acts on
 * the returned student collection. A null result shows WebService.error. An empty list, or a first
 * element whose Msg is NO_STUDENTS or INVALID_FATHER, shows an alert. Otherwise the page may save
 * App.Father as JSON and replaces itself with a StudentListPage. Exceptions become alerts, and the
 * dialog is disposed on every path.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using CalneRix.StudentView;
using CalneRix.Models;
using Newtonsoft.Json;

namespace CalneRix.UserViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Holds the result of the latest login call and is overwritten on each attempt, so it
        /// becomes null when the service returns null.
        /// </summary>
        ObservableCollection<Student> students = new ObservableCollection<Student>();

        public LoginPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Static, so one instance is shared by every LoginPage; this method never reads or writes
        /// it.
        /// </summary>
        public static User u = new User();

        async void Login(object sender, EventArgs e)
        {

            // Null and blank fields end in the same toast; the null test must come first because
            // Trim on a null Text would throw.
            if (Username.Text != null && Password.Text != null)
            {
                if (!Username.Text.Trim().Equals("") && !Password.Text.Trim().Equals(""))
                {
                    var progress = UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Clear);

                    try
                    {
                        await Task.Delay(100);

                        // Both values are trimmed before sending, so surrounding spaces never
                        // reach the service.
                        students = await new WebService().Login(Username.Text.Trim(), Password.Text.Trim());

                        if (students == null)
                        {
                            await DisplayAlert("تنبيه", WebService.error, "ok");
                        }
                        else
                        {
                            if (students.Count == 0)
                            {
                                await DisplayAlert("تنبيه", "لا يوجد طلبة", "ok");
                            }
                            else
                            {
                                // A non-null Msg on the first element marks a status reply rather
                                // than a student; any other Msg value gives no alert and no
                                // navigation.
                                if (students[0].Msg != null)
                                {
                                    if (students[0].Msg == "NO_STUDENTS")
                                    {
                                        await DisplayAlert("تنبيه", "لا يوجد طلبة", "ok");
                                    }
                                    else if (students[0].Msg == "INVALID_FATHER")
                                    {
                                        await DisplayAlert("تنبيه", "اسم المستخدم أو كلمة المرور غير صحيحة", "ok");
                                    }
                                }
                                else
                                {
                                    // The saved file holds App.Father, not the student list.
                                    if (KeepLoginSwitch.IsChecked)
                                    {
                                        var jsonString = JsonConvert.SerializeObject(App.Father);
                                        DependencyService.Get<IFileService>().WriteUserFile(jsonString, "father.txt");
                                    }

                                    // Inserting the list page beneath this one and then popping
                                    // leaves StudentListPage on top with the login page gone, so
                                    // Back does not return here.
                                    Navigation.InsertPageBefore(new StudentListPage(students), this);
                                    await Navigation.PopAsync();
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {

                        await DisplayAlert("error", ex.Message, "ok");
                    }
                    finally
                    {
                        // Runs after success, alert or exception, so the loading mask never stays
                        // up.
                        progress.Dispose();
                        progress = null;
                    }

                }
                else
                {

                    ToastConfig config = new ToastConfig("يرجى ملئ جميع الحقول");
                    config.SetDuration(3000);
                    config.SetBackgroundColor(System.Drawing.Color.FromArgb(0x03, 0x9B, 0xE5));
                    UserDialogs.Instance.Toast(config);

                }
            }
            else
            {

                // Same toast as the blank-field branch: 3000 ms on a background of RGB 3, 155,
                // 229.
                ToastConfig config = new ToastConfig("يرجى ملئ جميع الحقول");
                config.SetDuration(3000);
                config.SetBackgroundColor(System.Drawing.Color.FromArgb(0x03, 0x9B, 0xE5));
                UserDialogs.Instance.Toast(config);

            }



        }




    }
}
