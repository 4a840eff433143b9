/*
 * Lets the user add a new entry or edit an existing one, and the constructor used decides which.
 * editingEntry stays null when adding and holds the source entry when editing. Picking a type
 * reloads the item list for that type. Register checks the date, type, item and a positive amount,
 * then builds a BookEntry and adds or updates it through DataService. The window then clears only
 * the amount and note and stays open for the next input.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelviVex
{
    public partial class NewEntryWindow : Window
    {
        /// <summary>
        /// Of this entry, only its Id is read, when saving an edit.
        /// </summary>
        private BookEntry? editingEntry;

        public NewEntryWindow(int selectedYear)
        {
            InitializeComponent();

            // For the current year the date defaults to today; for any other year it defaults to 1
            // January of that year.
            if (selectedYear == DateTime.Today.Year)
            {
                dpDate.SelectedDate = DateTime.Today;
            }
            else
            {
                dpDate.SelectedDate = new DateTime(selectedYear, 1, 1);
            }

            cmbType.Items.Add("支出");
            cmbType.Items.Add("収入");
            cmbType.SelectedItem = "支出";

            // The item list is loaded for the default type so an item is preselected.
            LoadItems("支出");
        }

        public NewEntryWindow(BookEntry entry)
        {
            InitializeComponent();

            Title = "入力内容の編集";
            txtTitle.Text = "入力内容の編集";
            btnRegister.Content = "更新";

            editingEntry = entry;

            cmbType.Items.Add("支出");
            cmbType.Items.Add("収入");

            dpDate.SelectedDate = entry.Date;
            // The type is set before the items are loaded, so entry.Item can be selected from that
            // type's list.
            cmbType.SelectedItem = entry.Type;
            LoadItems(entry.Type);
            cmbItem.SelectedItem = entry.Item;
            // Group separators are accepted by decimal.TryParse on save. For example, 12345 is
            // shown as "12,345" and parses back to 12345; a fractional part is shown in full.
            txtAmount.Text = entry.Amount.ToString("#,##0.############################");
            cmbNote.Text = entry.Note;
        }

        private void LoadItems(string type)
        {
            // Clearing first stops the lists of two types from merging when the type changes.
            cmbItem.Items.Clear();

            var items = DataService.LoadItems(type);

            foreach (var item in items)
            {
                cmbItem.Items.Add(item);
            }

            if (cmbItem.Items.Count > 0)
            {
                cmbItem.SelectedIndex = 0;
            }
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbType.SelectedItem == null)
            {
                return;
            }

            string type = cmbType.SelectedItem.ToString();
            LoadItems(type);
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (dpDate.SelectedDate == null)
            {
                MessageBox.Show("日付を選択してください。");
                return;
            }

            if (cmbType.SelectedItem == null)
            {
                MessageBox.Show("収支区分を選択してください。");
                return;
            }

            if (cmbItem.SelectedItem == null)
            {
                MessageBox.Show("項目を選択してください。");
                return;
            }

            // Anything that does not parse, and zero or negative amounts, are rejected, so "0" and
            // "-500" fail while "1,200" is read as 1200.
            if (!decimal.TryParse(txtAmount.Text, out decimal amount) || amount <= 0)
            {
                MessageBox.Show("金額を正しく入力してください。");
                txtAmount.Focus();
                return;
            }

            var entry = new BookEntry
            {
                Date = dpDate.SelectedDate.Value,
                Type = cmbType.SelectedItem.ToString(),
                Item = cmbItem.SelectedItem.ToString(),
                Amount = amount,
                Note = cmbNote.Text
            };

            if (editingEntry == null)
            {
                DataService.AddEntry(entry);
                MessageBox.Show("登録しました。");
            }
            else
            {
                // Copying the Id lets UpdateEntry replace the same record instead of adding
                // another.
                entry.Id = editingEntry.Id;
                DataService.UpdateEntry(entry);
                MessageBox.Show("更新しました。");
            }

            // Date, type and item are kept for the next entry. In edit mode editingEntry remains
            // set, so pressing the button again updates the same record.
            txtAmount.Clear();
            cmbNote.Text = "";
            txtAmount.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
