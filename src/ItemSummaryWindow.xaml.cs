/*
 * Shows, for one chosen year, type and item, a twelve-row table of monthly totals and a yearly
 * total, and can send the same selection to printing. Changing the type reloads the item list and
 * then the summary, while changing the year or item only recomputes the summary. The constructor
 * fills the year and type lists before loading items, so LoadSummary finds all three selections.
 * Each recompute reads all entries again from DataService and rebuilds every row.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelviVex
{
    public partial class ItemSummaryWindow : Window
    {
        public ItemSummaryWindow(int selectedYear)
        {
            InitializeComponent();

            int currentYear = System.DateTime.Now.Year;

            // Years run from 2022 to five years past the current one, so in 2025 the list is 2022
            // to 2030; a selectedYear outside that range has no matching item.
            for (int year = 2022; year <= currentYear + 5; year++)
            {
                cmbYear.Items.Add(year);
            }

            // The boxed int matches the added int item by value.
            cmbYear.SelectedItem = selectedYear;

            cmbType.Items.Add("支出");
            cmbType.Items.Add("収入");
            cmbType.SelectedItem = "支出";

            // Called directly so the grid is filled at startup; a repeated call only rebuilds the
            // same rows.
            LoadItems();
            LoadSummary();
        }

        private void LoadItems()
        {
            if (cmbType.SelectedItem == null)
            {
                return;
            }

            var items = DataService.LoadItems(cmbType.SelectedItem.ToString());

            // Clearing first keeps items from a previously chosen type out of the list.
            cmbItem.Items.Clear();

            foreach (var item in items)
            {
                cmbItem.Items.Add(item);
            }

            // If the type has no items, nothing is selected and LoadSummary returns without
            // changes.
            if (cmbItem.Items.Count > 0)
            {
                cmbItem.SelectedIndex = 0;
            }
        }

        private void LoadSummary()
        {
            if (cmbYear.SelectedItem == null ||
                cmbType.SelectedItem == null ||
                cmbItem.SelectedItem == null)
            {
                return;
            }

            // The cast holds because only int years were added to cmbYear.
            int year = (int)cmbYear.SelectedItem;
            string type = cmbType.SelectedItem.ToString();
            string item = cmbItem.SelectedItem.ToString();
            var entries = DataService.LoadEntries();

            decimal annualTotal = 0;
            var summaryRows = new System.Collections.Generic.List<object>();

            // Each month scans every entry, keeping those whose year, month, type and item all
            // match. For example, two March entries of 1500 and 500 give a March row of 2000 and
            // add 2000 to the year. A month with no match still gets a 0 row.
            for (int month = 1; month <= 12; month++)
            {
                decimal monthlyTotal = 0;

                foreach (var entry in entries)
                {
                    if (entry.Date.Year != year)
                    {
                        continue;
                    }

                    if (entry.Date.Month != month)
                    {
                        continue;
                    }

                    if (entry.Type != type)
                    {
                        continue;
                    }

                    if (entry.Item != item)
                    {
                        continue;
                    }

                    monthlyTotal += entry.Amount;
                }

                annualTotal += monthlyTotal;

                // The grid binds to the Month and Total property names of these anonymous rows.
                summaryRows.Add(new
                {
                    Month = $"{month}月",
                    Total = monthlyTotal
                });
            }

            // N0 adds group separators and drops decimals, rounding, so 12345.6 shows as 12,346.
            txtAnnualTotal.Text = $"{annualTotal:N0} 円";
            dgMonthly.ItemsSource = summaryRows;
        }

        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadSummary();
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items are reloaded first so the summary uses an item of the new type.
            LoadItems();
            LoadSummary();
        }

        private void cmbItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadSummary();
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            if (cmbYear.SelectedItem == null ||
                cmbType.SelectedItem == null ||
                cmbItem.SelectedItem == null)
            {
                MessageBox.Show(
                    "印刷する項目を選択してください。",
                    "印刷",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                return;
            }

            int year = (int)cmbYear.SelectedItem;
            string type = cmbType.SelectedItem.ToString();
            string item = cmbItem.SelectedItem.ToString();

            // Only the three selection values are passed, not the rows computed here.
            PrintService.PrintItemSummary(year, type, item);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
