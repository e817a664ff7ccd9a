/*
 * Checks the app's push handling through AppRun, which starts the app, sends it commands, and
 * reads its output, user files and server log. A first start subscribes to the all topic and marks
 * this in subbed.txt, and a push message becomes a notification. A refreshed token is saved on the
 * server for the signed-in father. The new-data check raises its notifications on the run that
 * first sees the data, and not again after.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace CalneRix.Tests
{
    /// <summary>Push subscription and messages, token refresh, and the new-data check.</summary>
    public class NotificationTests
    {
        [Fact]
        public void FirstStartSubscribesOnceAndAPushMessageShowsANotification()
        {
            using var run = new AppRun(AppRun.DataFile);
            run.StartApp();
            run.Expect("[push] subscribed to all");
            // A push is sent as topic, then title|body, and the notification shows it as "title:
            // body".
            run.Send("push all اجتماع|اجتماع أولياء الأمور يوم الخميس");
            run.Expect("[notification] اجتماع: اجتماع أولياء الأمور يوم الخميس");
            Assert.Equal("ok", File.ReadAllText(run.UserFile("subbed.txt")));
            run.StartApp();
            // Expect's returned text, up to the login page heading, must hold no subscribe line:
            // the saved marker stops a second subscription, while pushes still arrive.
            Assert.DoesNotContain("[push] subscribed", run.Expect("(LoginPage) =="));
            run.Send("push all اجتماع|ثان");
            run.Expect("[notification] اجتماع: ثان");
        }

        [Fact]
        public void RefreshedTokenIsSavedForTheSignedInFather()
        {
            using var run = AppRun.SignedIn();
            run.Send("token");
            run.Expect("[push] new token ");
            // The token is the rest of the output line after the expected prefix.
            var token = run.Unseen.Split('\n')[0].Trim();
            // The server log must show that same token sent with father number 501 and a null
            // password.
            run.ExpectServer($"SaveUserToken {{\"Father_Pass\":null,\"father_no\":\"501\",\"Token\":\"{token}\"}} -> OK");
        }

        [Fact]
        public void NewDataCheckSavesTheAnswerAndNotifiesEachNewCategoryOnce()
        {
            using var run = AppRun.SignedIn();
            run.StartApp();
            foreach (var line in new[]
            {
                "ملاحظات المشرف: مشاركة ممتازة في الصف", "الغياب: بدون عذر يومان", "النشاطات: كرة القدم",
                "الدرجات: العلوم 74", "الإيصالات: 50000", "الغياب: مجاز يوم", "الدرجات: اللغة العربية 95", "الإيصالات: 75000",
            })
                run.Expect("[notification] " + line);
            var saved = File.ReadAllText(run.UserFile("data.txt"));
            // The saved answer keeps child 1001 before child 1002.
            Assert.True(saved.IndexOf("\"Mono\":\"1001\"") < saved.IndexOf("\"Mono\":\"1002\""), saved);
            run.StartApp();
            // The second start still calls CheckNewData, yet after a second of waiting no
            // notification appears, so nothing is notified twice.
            run.ExpectServer("CheckNewData", 2);
            Thread.Sleep(1000);
            Assert.DoesNotContain("[notification]", run.Unseen);
        }
    }
}
