/*
 * Shows a list of marks in a list view and clears the selection after each tap, so tapped rows are
 * not left highlighted.
 */
using CalneRix.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix.StudentSocialViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentMarksPage : ContentPage
    {
        /// <summary>
        /// Leaves the list view with no items source.
        /// </summary>
        public StudentMarksPage()
        {
           
            InitializeComponent();
        }
        public StudentMarksPage(List<Mark> marks)
        {

            InitializeComponent();
            MarksListView.ItemsSource = marks;
            this.MarksListView.ItemTapped += (sender, itemm) =>
            {
                // Clearing the selection lets the same row be tapped again.
                this.MarksListView.SelectedItem = null;

            };
        }
    }
}
