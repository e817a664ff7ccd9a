/*
 * Opens a child from the student list and checks what each button on its page shows. Notes,
 * absences, receipts and marks open list pages, while the remainder and the activity show alerts.
 * Rows join their cells with " | ". The Open helper taps the child, waits for the operations page
 * and taps one item, so each test starts from a signed-in run on the student list.
 */
using Xunit;

namespace CalneRix.Tests
{
    /// <summary>
    /// A child's page and its six buttons. The list shows [3] علي أحمد and [4] سارة أحمد; the
    /// child's page numbers notes 2, absences 4, receipts 6, remainder 8, activity 10, marks 12.
    /// </summary>
    public class StudentPageTests
    {
        /// <summary>
        /// Taps the child's row, waits for StudentOperationsPage, then taps the given item on it.
        /// </summary>
        static void Open(AppRun run, string child, string button)
        {
            run.Send("tap " + child);
            run.Expect("(StudentOperationsPage) ==");
            run.Send("tap " + button);
        }

        [Fact]
        public void StudentPageShowsTheTappedChildWithItsSavedEntry()
        {
            var run = new AppRun(AppRun.DataFile);
            using (run)
            {
                // data.txt is written before start with new marks flagged for 1002, and the page
                // must still show the tapped child's name followed by its supervise image button.
                run.WriteUserFile("data.txt", "[{\"Mono\":\"1001\"},{\"Mono\":\"1002\",\"NewMarks\":true}]");
                run.StartApp();
                run.SignIn("ahmed", "1234");
                run.Send("tap 4");
                run.Expect("== بيانات الطالب (StudentOperationsPage) ==\n  سارة أحمد\n  [1] image button: supervise.png");
            }
        }

        [Fact]
        public void SupervisorNotesListTheChildsOwnNotes_ChildWithoutNotesGetsNoData()
        {
            using var run = AppRun.SignedIn();
            Open(run, "3", "2");
            run.Expect("== ملاحظات المشرف (SupervisorStudentNotesPage) ==");
            // Each date is day/month/year with a U+200F right-to-left mark before each slash.
            run.Expect("[1] row: 05\u200f/10\u200f/2026 | تاريخ الملاحظة: | تأخر عن الدوام | سعاد | اسم المشرف:");
            run.Expect("[2] row: 12\u200f/11\u200f/2026 | تاريخ الملاحظة: | مشاركة ممتازة في الصف | حسن");
            // Only this child's two notes are listed, with no third row.
            Assert.DoesNotContain("[3] row", run.Unseen);
            // Two backs leave the notes page and then the operations page.
            run.Send("back", "back");
            run.Expect("(StudentListPage) ==");
            Open(run, "4", "1");
            // A child with no notes gets the no-data alert instead of a list.
            run.Expect("[alert] تنبيه: لا يوجد بيانات حاليا (ok)");
        }

        [Fact]
        public void AbsencesListEachRowAndTheirCount()
        {
            using var run = AppRun.SignedIn();
            Open(run, "3", "4");
            run.Expect("== الغياب (AbsenceStudentPage) ==");
            run.Expect("[1] row: 20\u200f/10\u200f/2026 | مرضي | يوم");
            run.Expect("[2] row: 03\u200f/11\u200f/2026 | بدون عذر | يومان");
            // The count of absence rows, 2 here, is shown above its label.
            run.Expect("  2\n  عدد أيام الغياب:");
        }

        [Fact]
        public void ReceiptsShowCashForSanoZeroAndTheTotalPaid()
        {
            using var run = AppRun.SignedIn();
            Open(run, "3", "6");
            run.Expect("(ReceiptStudentPage) ==");
            // A receipt whose sano is zero shows cash in its first cell; otherwise the number
            // itself, 2 in the second row.
            run.Expect("[1] row: كاش | 100000 | 7001 | القسط الأول");
            run.Expect("[2] row: 2 | 50000 | 7002 | القسط الثاني");
            // The total paid is 100000 + 50000 = 150000.
            run.Expect("إجمالي المدفوع :\n  150000 دينار");
        }

        [Fact]
        public void MarksListSubjectMarkPassMarkAndFullMark()
        {
            using var run = AppRun.SignedIn();
            Open(run, "4", "11");
            run.Expect("== الدرجات (StudentMarksPage) ==");
            // The cells are pass mark 50, mark 95, the subject, the full-mark label and the full
            // mark 100.
            run.Expect("[1] row: 50 | 95 | اللغة العربية | الدرجة النهائية: | 100");
        }

        [Fact]
        public void RemainderAlertShowsTheChildsRemainder()
        {
            using var run = AppRun.SignedIn();
            Open(run, "4", "8");
            run.Expect("[alert] تنبيه: المتبقي على الطالب = 150000 (ok)");
        }

        [Fact]
        public void ActivityAlertShowsTheActivityOrNoActivity()
        {
            using var run = AppRun.SignedIn();
            Open(run, "3", "10");
            // The expected text keeps two spaces after the colon.
            run.Expect("[alert] تنبيه:  النشاط الخاص بالطالب = كرة القدم (ok)");
            run.Send("accept", "back");
            run.Expect("(StudentListPage) ==");
            Open(run, "4", "9");
            // A child without an activity gets the no-activity alert.
            run.Expect("[alert] تنبيه: لا يوجد نشاط خاص بالطالب (ok)");
        }
    }
}
