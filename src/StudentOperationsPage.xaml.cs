/*
 * Shows one student's name and gives buttons that fetch that student's supervisor notes,
 * attendance, receipts and marks from the web service, or show the remainder and activity stored
 * on the student. The constructor loads saved background flags from "data.txt" into
 * App.BackgroundData and picks the entry at the index held by StudentListPage.Instance. The four
 * fetch handlers follow one pattern: show a loading dialog, call the WebService with
 * student.Number, alert on a null or empty result or an "EMPTY" marker, otherwise push a detail
 * page with the list. Any exception is caught and its message shown in an alert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CalneRix.Models;
using CalneRix.StudentSocialViews;
using CalneRix.StudentFinancialViews;
using CalneRix.StudentView;
using CalneRix.SupervisorView;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentOperationsPage : ContentPage
    {
        /// <summary>
        /// Set only by the student constructor; every handler reads it, mainly its Number, to query
        /// the service.
        /// </summary>
        private Student student;

        /// <summary>
        /// Resolved from DependencyService by the field initializer, which runs before either
        /// constructor body, so it is ready when the constructor checks for "data.txt".
        /// </summary>
        private IFileService fileService = DependencyService.Get<IFileService>();

        /// <summary>
        /// Builds the XAML only, leaving student unset and the name label empty.
        /// </summary>
        public StudentOperationsPage()
        {
            InitializeComponent();
        }

        public StudentOperationsPage(Student student)
        {
            InitializeComponent();
            Title = "بيانات الطالب";
            this.student = student;
            Name.Text = student.Name;
            // When the file exists, its JSON replaces App.BackgroundData; otherwise any list
            // already in App.BackgroundData is kept.
            if (fileService.IsFileExist("data.txt"))
            {
                App.BackgroundData = JsonConvert.DeserializeObject<List<BackgroundData>>(fileService.GetUserFile("data.txt"));
            }
            if (App.BackgroundData != null && App.BackgroundData.Count > 0)
            {
                // Picks the entry at the index stored on StudentListPage.Instance, so that page's
                // instance must exist and its studentIndex must point into this list.
                BackgroundData data = App.BackgroundData[StudentListPage.Instance.studentIndex];
                Boolean NewAbsence = data.NewAbsence;
                Boolean NewMarks = data.NewMarks;
                Boolean NewNotes = data.NewNotes;
                Boolean NewActivity = data.NewActivity;
                Boolean NewReciepts = data.NewReciepts;
            }
        }

        private async void GetSupervisorNotes(object sender, EventArgs e)
        {
            // The using block disposes the loading dialog when the block exits, which is after any
            // alert is dismissed or the next page is pushed.
            using (var dialog = UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Black))
            {
                // Each 100 ms await lets the UI thread run once the loading dialog is created,
                // before the request starts; this handler waits twice.
                await Task.Delay(100);
                try
                {
                    await Task.Delay(100);
                    List<Supervisor> data = await new WebService().GetSupervisorNotes(student.Number);
                    // A null list and an empty list trigger different alerts, so a maintainer can
                    // tell a failed call from a call with no rows.
                    if (data == null)
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok");
                    }
                    else
                    {
                        if (data.Count == 0)
                        {
                            await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                        }
                        else
                        {
                            // Only the first item's Msg is checked. If Msg is "EMPTY" the no-data
                            // alert is shown; if it is any other non-null value nothing is shown
                            // and no page is pushed; only a null Msg leads to navigation.
                            if (data[0].Msg != null)
                            {
                                if (data[0].Msg == "EMPTY")
                                {
                                    await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                                }
                            }
                            else
                            {
                                await Navigation.PushAsync(new SupervisorStudentNotesPage(data));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("error", ex.Message, "ok");
                }
            }
        }

        /// <summary>
        /// Same flow as GetSupervisorNotes with one delay, but fetches attendance records and opens
        /// AbsenceStudentPage.
        /// </summary>
        private async void GetStudentAttendance(object sender, EventArgs e)
        {
            using (var dialog = UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Black))
            {
                try
                {
                    await Task.Delay(100);
                    List<Absence> data = await new WebService().GetStudentAttendance(student.Number);
                    if (data == null)
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok");
                    }
                    else
                    {
                        if (data.Count == 0)
                        {
                            await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                        }
                        else
                        {
                            if (data[0].Msg != null)
                            {
                                if (data[0].Msg == "EMPTY")
                                {
                                    await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                                }
                            }
                            else
                            {
                                await Navigation.PushAsync(new AbsenceStudentPage(data));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("error", ex.Message, "ok");
                }
            }
        }

        /// <summary>
        /// Same flow for receipts, with an extra rewrite of each receipt before the page opens.
        /// </summary>
        private async void GetReceipts(object sender, EventArgs e)
        {
            using (var dialog = UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Black))
            {
                try
                {
                    await Task.Delay(100);
                    List<Receipt> data = await new WebService().GetStudentReceips(student.Number);
                    if (data == null)
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok");
                    }
                    else
                    {
                        if (data.Count == 0)
                        {
                            await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                        }
                        else
                        {
                            if (data[0].Msg != null)
                            {
                                if (data[0].Msg == "EMPTY")
                                {
                                    await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                                }
                            }
                            else
                            {
                                // Every receipt whose SANO is exactly "0" has it replaced in place
                                // with a text label, so ReceiptStudentPage gets the edited
                                // objects; for example, SANO values "0" and "15" become the label
                                // and "15".
                                foreach (Receipt receipt in data)
                                {
                                    if (receipt.SANO == "0")
                                    {
                                        receipt.SANO = "كاش";
                                    }
                                }
                                await Navigation.PushAsync(new ReceiptStudentPage(data));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("error", ex.Message, "ok");
                }
            }
        }

        /// <summary>
        /// Uses the Remainder value already on the student rather than calling the service, so it
        /// shows whatever was loaded with the student list.
        /// </summary>
        private async void GetRemainder(object sender, EventArgs e)
        {
            await DisplayAlert("تنبيه", "المتبقي على الطالب = " + student.Remainder, "ok");
        }

        private async void GetActivities(object sender, EventArgs e)
        {
            // "EMPTY" on Activity marks a student with no activity; any other value is shown in
            // the alert after the fixed text.
            if (student.Activity.Equals("EMPTY"))
            {
                await DisplayAlert("تنبيه", "لا يوجد نشاط خاص بالطالب", "ok");
            }
            else
            {
                await DisplayAlert("تنبيه", " النشاط الخاص بالطالب = " + student.Activity, "ok");
            }
        }

        /// <summary>
        /// Same flow as GetSupervisorNotes with one delay, but fetches marks and opens
        /// StudentMarksPage.
        /// </summary>
        private async void GetMarks(object sender, EventArgs e)
        {
            using (var dialog = UserDialogs.Instance.Loading("يرجى الانتظار....", null, null, true, MaskType.Black))
            {
                try
                {
                    await Task.Delay(100);
                    List<Mark> data = await new WebService().GetStudentMarks(student.Number);
                    if (data == null)
                    {
                        await DisplayAlert("تنبيه", "حدث خطأ أثناء الاتصال", "ok");
                    }
                    else
                    {
                        if (data.Count == 0)
                        {
                            await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                        }
                        else
                        {
                            if (data[0].Msg != null)
                            {
                                if (data[0].Msg == "EMPTY")
                                {
                                    await DisplayAlert("تنبيه", "لا يوجد بيانات حاليا", "ok");
                                }
                            }
                            else
                            {
                                await Navigation.PushAsync(new StudentMarksPage(data));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("error", ex.Message, "ok");
                }
            }
        }
    }
}
