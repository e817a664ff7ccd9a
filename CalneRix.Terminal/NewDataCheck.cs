using System;
using System.Threading.Tasks;
using CalneRix.Models;
using Xamarin.Forms;

namespace CalneRix.Terminal
{
    /// <summary>
    /// The phone's background work: at start and then periodically, asks the web service for new data
    /// for the children in students.txt, keeps it for the student page and notifies each new category.
    /// </summary>
    public static class NewDataCheck
    {
        static readonly TimeSpan Period = TimeSpan.FromMinutes(15);

        public static void Start()
        {
            Task.Run(Check);
            Device.StartTimer(Period, () =>
            {
                Task.Run(Check);
                return true;
            });
        }

        static void Check()
        {
            var files = DependencyService.Get<IFileService>();
            if (!files.IsFileExist("students.txt")) return;
            var data = new WebService().CheckNewData(files.GetUserFile("students.txt"));
            if (data == null || data.Count == 0 || data[0].Msg != null) return;
            App.BackgroundData = data;
            App.SerializeData();
            var notifications = DependencyService.Get<INotificationManager>();
            foreach (var student in data)
            {
                if (student.NewNotes) notifications.SendNotification("ملاحظات المشرف", student.SupervisorNotes);
                if (student.NewAbsence) notifications.SendNotification("الغياب", student.Absence);
                if (student.NewActivity) notifications.SendNotification("النشاطات", student.Activity);
                if (student.NewMarks) notifications.SendNotification("الدرجات", student.Marks);
                if (student.NewReciepts) notifications.SendNotification("الإيصالات", student.Reciepts);
            }
        }
    }
}
