/*
 * Shows students from the given collection in a list, totals the Remainder of those whose IsRelief
 * is not "1" into a label, and writes their Number values as a JSON integer array to
 * "students.txt". Tapping a row stores its index in studentIndex and opens a StudentOperationsPage
 * for that student. Logging out deletes "father.txt" if present and swaps this page for a login
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalneRix.Models;
using CalneRix.StudentView;
using CalneRix.UserViews;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CalneRix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentListPage : ContentPage
    {
        public ObservableCollection<Student> studentsList;
        public static StudentListPage Instance;
        public int studentIndex;

        IFileService fileService = DependencyService.Get<IFileService>();

        public StudentListPage()
        {
            InitializeComponent();
        }
        public StudentListPage(ObservableCollection<Student> studentsList)
        {
            InitializeComponent();
            Title = "الطلبة";
            // Only this constructor sets Instance, to the most recently built page.
            Instance = this;

            this.studentsList = studentsList;

            StudnetListView.ItemsSource = this.studentsList;
            StudnetListView.ItemTapped += (sender, itemm) =>
            {
                studentIndex = itemm.ItemIndex;
                Navigation.PushAsync(new StudentOperationsPage((Student)itemm.Item));
                ((ListView)sender).SelectedItem = null;
            };

            float val = 0.0f;
            List<int> numbers = new List<int>();
            // Example: remainders "10" and "5.5", the second with IsRelief "1", give 10. A
            // non-numeric Number or Remainder throws FormatException.
            for (int i = 0; i < studentsList.Count; i++)
            {
                numbers.Add(Int32.Parse(studentsList[i].Number));
                if (studentsList[i].IsRelief != "1")
                    val += float.Parse(studentsList[i].Remainder);
            }
            RemainderLabel.Text = val.ToString() + " دينار";
            string myList = JsonConvert.SerializeObject(numbers);
            // An empty collection still writes "[]".
            fileService.WriteUserFile(myList, "students.txt");

        }

        async void LogOut(object sender, EventArgs e)
        {
            if (await DisplayAlert("تنبيه",  "تسجيل الخروج؟", "خروج", "الغاء"))
           {
                if (DependencyService.Get<IFileService>().IsFileExist("father.txt"))
                    DependencyService.Get<IFileService>().DeleteUserFile("father.txt");

                // Inserting the login page below this one and then popping makes it replace this
                // page.
                Navigation.InsertPageBefore(new LoginPage(), this);
                await Navigation.PopAsync();
            }
        }

        private void ChangePassword(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChangePasswordPage());
        }
    }
}
