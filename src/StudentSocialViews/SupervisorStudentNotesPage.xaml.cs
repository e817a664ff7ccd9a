/*
 * Binds a caller-supplied list of Supervisor objects to NotesListView and sets the page title,
 * clearing each tap's selection so rows never stay highlighted.
 */
using Acr.UserDialogs;
using CalneRix.SupervisorView;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix.StudentSocialViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupervisorStudentNotesPage : ContentPage
    {
        /// <summary>
        /// Builds only the XAML, leaving the list unbound and the title unset.
        /// </summary>
        public SupervisorStudentNotesPage()
        {
            InitializeComponent();
        }

        public SupervisorStudentNotesPage(List<Supervisor> supervisors)
        {
            InitializeComponent();
            Title = "ملاحظات المشرف";

            NotesListView.ItemsSource = supervisors;
            // SelectedItem is reset inside the tap handler, so every tap leaves the list with no
            // selection.
            NotesListView.ItemTapped += (sender, item) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
    }
}
