/*
 * Covers start-up and sign-in. A newer version from the server blocks the app with an update
 * prompt. A saved login in father.txt signs in by itself, or closes the app when the server
 * refuses it or cannot be reached. The login form checks its fields before asking the server. For
 * a signed-in father, the student list, the password change and log out each update the saved
 * files.
 */
using System.IO;
using Xunit;

namespace CalneRix.Tests
{
    /// <summary>Start, saved login, login, student list, change password and log out.</summary>
    public class SignInTests
    {
        /// <summary>
        /// Saved login written to father.txt before start; tests change only its password to make
        /// the server refuse it.
        /// </summary>
        const string SavedAhmed = "{\"Father_ID\":\"ahmed\",\"Father_Pass\":\"1234\",\"fatherNo\":\"501\"}";

        [Fact]
        public void NewerVersionAsksForTheUpdate_UpdateOpensTheStore_CancelCloses()
        {
            var data = Path.GetTempFileName();
            // Copies the shared data file with the version raised from 2.4 to 2.5, so the start-up
            // check finds a newer version and asks for the update.
            File.WriteAllText(data, File.ReadAllText(AppRun.DataFile).Replace("\"Version\": \"2.4\"", "\"Version\": \"2.5\""));
            using var run = new AppRun(data);
            run.StartApp();
            run.Expect("[alert] تنبيه: يجب تحديث التطبيق للاصدار الاخير (accept: تحديث / cancel: الغاء)");
            run.Send("accept");
            run.Expect("[browser] https://play.google.com/store/apps/details?id=com.zaldenix.studentmonitor");
            // A second start shows the same prompt again, and cancel ends the app before the login
            // page is ever shown.
            run.StartApp();
            run.Expect("يجب تحديث التطبيق");
            run.Send("cancel");
            run.Exited();
            Assert.DoesNotContain("(LoginPage)", run.Unseen);
        }

        [Fact]
        public void SavedLoginSignsInByItself()
        {
            using var run = new AppRun(AppRun.DataFile);
            run.WriteUserFile("father.txt", SavedAhmed);
            run.StartApp();
            run.Expect("(StudentListPage) ==");
            run.Expect("row: علي أحمد");
        }

        [Fact]
        public void SavedLoginThatTheServerRefusesShowsItsAlertAndCloses()
        {
            using var run = new AppRun(AppRun.DataFile);
            // With the password changed to 9999, the saved login gets the wrong-credentials alert,
            // and accepting it closes the app instead of showing the login form.
            run.WriteUserFile("father.txt", SavedAhmed.Replace("1234", "9999"));
            run.StartApp();
            run.Expect("[alert] تنبيه: اسم المستخدم أو كلمة المرور غير صحيحة");
            run.Send("accept");
            run.Exited();
        }

        [Fact]
        public void SavedLoginWithNoServerShowsTheConnectionAlertAndCloses()
        {
            // With no data file no server answers, so the saved login gets the general connection
            // alert and then the connection-failure alert before the app exits.
            using var run = new AppRun();
            run.WriteUserFile("father.txt", SavedAhmed);
            run.StartApp();
            run.Expect("[alert] تنبيه: حدث خطأ اثناء الاتصال");
            run.Send("accept");
            run.Expect("[alert] تنبيه: فشل الاتصال بالخادم");
            run.Send("accept");
            run.Exited();
        }

        [Fact]
        public void LoginRefusesEmptyFieldsWrongPasswordAndFatherWithoutChildren()
        {
            using var run = new AppRun(AppRun.DataFile);
            run.StartApp();
            run.Expect("(LoginPage) ==");
            // Field 1 is the user name, field 2 the password and item 4 the login button; a
            // missing password gives the fill-all-fields toast.
            run.Send("type 1 ahmed", "tap 4");
            run.Expect("[toast] يرجى ملئ جميع الحقول");
            // A password of only spaces counts as empty too.
            run.Send("type 2    ", "tap 4");
            run.Expect("[toast] يرجى ملئ جميع الحقول");
            run.Send("type 2 wrong", "tap 4");
            run.Expect("[alert] تنبيه: اسم المستخدم أو كلمة المرور غير صحيحة");
            // Huda signs in with a correct password but has no children, so login stops with the
            // no-students alert.
            run.Send("accept", "type 1 huda", "type 2 0000", "tap 4");
            run.Expect("[alert] تنبيه: لا يوجد طلبة");
            run.Send("accept");
            // keep: false signs in without keeping the login, so father.txt is never written.
            run.SignIn("karim", "5678", keep: false);
            Assert.False(File.Exists(run.UserFile("father.txt")));
        }

        [Fact]
        public void LoginWithNoServerShowsTheConnectionError()
        {
            using var run = new AppRun();
            run.StartApp();
            run.Expect("[alert] تنبيه: حدث خطأ اثناء الاتصال");
            run.Send("accept");
            run.Expect("(LoginPage) ==");
            run.Send("type 1 ahmed", "type 2 1234", "tap 4");
            // Without a server, the login alert shows the connection error's own message rather
            // than a fixed text.
            run.Expect("[alert] تنبيه: Connection refused");
        }

        [Fact]
        public void StudentListTotalsTheRemainderWithoutChildrenOnReliefAndKeepsTheLogin()
        {
            using var run = AppRun.SignedIn();
            run.Expect("row: علي أحمد");
            run.Expect("row: سارة أحمد");
            // 250000 دينار is the totalled remainder shown for the listed children.
            run.Expect("250000 دينار");
            // students.txt keeps the children's numbers as a JSON array.
            Assert.Equal("[1001,1002]", File.ReadAllText(run.UserFile("students.txt")));
            Assert.Contains("\"fatherNo\":\"501\"", File.ReadAllText(run.UserFile("father.txt")));
        }

        [Fact]
        public void ChangePasswordChecksItsFieldsThenChangesItOnTheServer()
        {
            using var run = AppRun.SignedIn();
            run.Send("tap 1");
            run.Expect("(ChangePasswordPage) ==");
            // The checks run in order: any empty field first, then a wrong old password, then a
            // new password that its repeat does not match.
            run.Send("type 1 1234", "tap 4");
            run.Expect("[toast] يرجى ملئ جميع الحقول");
            run.Send("type 1 1111", "type 2 abcd", "type 3 abcd", "tap 4");
            run.Expect("[toast] كلمة المرور القديمة غير صحيحة");
            // Field 2 still holds abcd from the step before, so only the repeat differs.
            run.Send("type 1 1234", "type 3 abce", "tap 4");
            run.Expect("[toast] كلمة المرور الجديدة غير متطابقة");
            run.Send("type 3 abcd", "tap 4");
            run.Expect("[alert] تنبيه: تم تغيير كلمة المرور بنجاح");
            run.Send("accept");
            run.Expect("(StudentListPage) ==");
            // The new password replaces the saved one, and the next start signs in with it by
            // itself.
            Assert.Contains("\"Father_Pass\":\"abcd\"", File.ReadAllText(run.UserFile("father.txt")));
            run.StartApp();
            run.Expect("(StudentListPage) ==");
        }

        [Fact]
        public void LogOutAsksThenForgetsTheLogin()
        {
            using var run = AppRun.SignedIn();
            run.Send("tap 2");
            // Cancel keeps the father signed in; accept returns to the login page and deletes
            // father.txt.
            run.Expect("[alert] تنبيه: تسجيل الخروج؟ (accept: خروج / cancel: الغاء)");
            run.Send("cancel");
            run.Send("tap 2");
            run.Expect("تسجيل الخروج؟");
            run.Send("accept");
            run.Expect("(LoginPage) ==");
            Assert.False(File.Exists(run.UserFile("father.txt")));
        }
    }
}
