/*
 * Changes the signed-in user's password. It checks that all three fields are filled, compares the
 * old password with App.Father.Father_Pass in memory, and requires the two new entries to match.
 * Only then does it call WebService.ChangeUserPassword. A reply containing "OK" updates the
 * in-memory password and the saved father.txt copy, then closes the page.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace CalneRix
{
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
        }
        private async void ChangePassword(object sender, EventArgs e)
        {

            // Null text counts as empty and so does whitespace-only text. Passing this check is
            // what lets the later branches call Text.Trim() without a null check.
            if ((OldPassword.Text ?? "").Trim().Equals("") || (NewPassword.Text ?? "").Trim().Equals("") || (ConfrimPassword.Text ?? "").Trim().Equals(""))
            {
                var toast = new Acr.UserDialogs.ToastConfig("يرجى ملئ جميع الحقول");
                toast.SetDuration(3000);
                toast.SetBackgroundColor(Color.FromHex("#039be5"));
                Acr.UserDialogs.UserDialogs.Instance.Toast(toast);

            }
            else if (!OldPassword.Text.Trim().Equals(App.Father.Father_Pass))
            {
                var toast = new Acr.UserDialogs.ToastConfig("كلمة المرور القديمة غير صحيحة");
                toast.SetDuration(3000);
                toast.SetBackgroundColor(Color.FromHex("#039be5"));
                Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
            }
            else if (!NewPassword.Text.Trim().Equals(ConfrimPassword.Text.Trim()))
            {
                // The new entries are compared after trimming, with ordinal, case-sensitive
                // equality.
                var toast = new Acr.UserDialogs.ToastConfig("كلمة المرور الجديدة غير متطابقة");
                toast.SetDuration(3000);
                toast.SetBackgroundColor(Color.FromHex("#039be5"));
                Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
            }
            else
            {
                // Disposing the loading dialog at the end of the using block hides it after every
                // branch, including the awaited alerts.
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, Acr.UserDialogs.MaskType.Black))
                {
                    var result = await new WebService().ChangeUserPassword(App.Father.fatherNo, NewPassword.Text.Trim());
                    if (result == null)
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok");
                    }
                    else if (result.Contains("OK"))
                    {
                        await DisplayAlert("تنبيه", "تم تغيير كلمة المرور بنجاح", "ok");
                        App.Father.Father_Pass = NewPassword.Text.Trim();
                        if (Xamarin.Forms.DependencyService.Get<CalneRix.Models.IFileService>().IsFileExist("father.txt"))
                        {
                            // Reloads the file and then reapplies the new password. The saved copy
                            // keeps its other fields, and App.Father is replaced by the file's
                            // contents.
                            var data = Xamarin.Forms.DependencyService.Get<CalneRix.Models.IFileService>().GetUserFile("father.txt");
                            App.Father = JsonConvert.DeserializeObject<User>(data);
                            App.Father.Father_Pass = NewPassword.Text.Trim();
                            data = JsonConvert.SerializeObject(App.Father);
                            Xamarin.Forms.DependencyService.Get<CalneRix.Models.IFileService>().WriteUserFile(data, "father.txt");
                        }
                        // The page is popped only after a successful change. Failures leave the
                        // user on it to retry.
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // Any other server reply is shown to the user verbatim.
                        await DisplayAlert("خطأ", result, "ok");
                    }
                }
            }

        }
    }
}
