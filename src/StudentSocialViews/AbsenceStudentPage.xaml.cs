/*
 * Shows a list of absences in a list view with their count in a label, and clears each row's
 * selection as soon as it is tapped.
 */
using System.Collections.Generic;
using CalneRix.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix.StudentSocialViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsenceStudentPage : ContentPage
    {
       
        public AbsenceStudentPage()
        {
            InitializeComponent();
             
        }
        public AbsenceStudentPage(List<Absence> absenceList)
        {
            InitializeComponent();
            AbsenceListView.ItemsSource = absenceList;
            // Resetting SelectedItem keeps the tapped row from staying highlighted.
            AbsenceListView.ItemTapped += (sender, itemm) =>
            {
                (sender as ListView).SelectedItem = null;
            };
            // A null list throws here.
            absenceCount.Text = absenceList.Count.ToString();
        }
    }
}
