/*
 * Binds a receipt list to the page, clears each tapped row's selection, and shows the sum of the
 * receipts' MADFO values with a fixed suffix.
 */
using CalneRix.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalneRix.StudentFinancialViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptStudentPage : ContentPage
    {
        public ReceiptStudentPage()
        {
            InitializeComponent();
        }
        public ReceiptStudentPage(List<Receipt> receipts)
        {
            InitializeComponent();
            ReceiptListView.ItemsSource = receipts;
            ReceiptListView.ItemTapped += (sender, itemm) =>
            {
                ((ListView)sender).SelectedItem = null; // de-select the row
            };
            // An empty list leaves the total at 0. float.Parse uses the current culture and throws
            // on any MADFO it cannot parse.
            float total = 0;
            foreach (var receipt in receipts)
            {
                total += float.Parse(receipt.MADFO);
            }
            paidTotalLable.Text = total.ToString()+ " دينار";
        }
    }
}
