/*
 * Shows income, expense and balance totals for one year, plus a twelve-row monthly breakdown, from
 * all entries loaded through DataService. The year combo box decides the year, and every action
 * checks that a year is selected first. Changing the year reloads everything, while the item
 * summary and print buttons pass the selected year on to other windows and services.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VelviVex
{
    public partial class AnnualSummaryWindow : Window
    {
        public AnnualSummaryWindow(int selectedYear)
        {
            InitializeComponent();

            int currentYear = DateTime.Now.Year;

            // The list runs from 2022 to five years past the current year, so a current year of
            // 2025 gives the nine years 2022 through 2030.
            for (int y = 2022; y <= currentYear + 5; y++)
            {
                cmbYear.Items.Add(y);
            }

            // LoadSummary returns without filling the view if no year ends up selected.
            cmbYear.SelectedItem = selectedYear;

            LoadSummary();
        }

        private void LoadSummary()
        {
            if (cmbYear.SelectedItem == null)
                return;

            int selectedYear = (int)cmbYear.SelectedItem;

            var entries = DataService.LoadEntries();

            decimal incomeTotal = 0;
            decimal expenseTotal = 0;

            // Entries whose Type is neither "収入" nor "支出" are counted in neither total.
            foreach (var entry in entries)
            {
                if (entry.Date.Year != selectedYear)
                    continue;

                if (entry.Type == "収入")
                    incomeTotal += entry.Amount;
                else if (entry.Type == "支出")
                    expenseTotal += entry.Amount;
            }

            decimal balance = incomeTotal - expenseTotal;

            // N0 formats with group separators and no decimals, so an income of 300000 minus an
            // expense of 120000 shows a balance of 180,000.
            txtIncomeTotal.Text = $"{incomeTotal:N0} 円";
            txtExpenseTotal.Text = $"{expenseTotal:N0} 円";
            txtBalance.Text = $"{balance:N0} 円";

            var monthlyRows =
                new List<object>();

            // Every month gets a row, so a month with no entries still shows zero for all three
            // values.
            for (int month = 1; month <= 12; month++)
            {
                decimal income = 0;
                decimal expense = 0;

                foreach (var entry in entries)
                {
                    if (entry.Date.Year != selectedYear)
                        continue;

                    if (entry.Date.Month != month)
                        continue;

                    if (entry.Type == "収入")
                        income += entry.Amount;
                    else if (entry.Type == "支出")
                        expense += entry.Amount;
                }

                // The rows are anonymous objects, so the grid can only reach them through the
                // Month, Income, Expense and Balance property names.
                monthlyRows.Add(new
                {
                    Month = $"{month}月",
                    Income = income,
                    Expense = expense,
                    Balance = income - expense
                });
            }

            dgMonthly.ItemsSource = monthlyRows;
        }

        private void cmbYear_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            if (cmbYear.SelectedItem == null)
                return;

            LoadSummary();
        }

        private void ItemSummary_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (cmbYear.SelectedItem == null)
                return;

            var window =
                new ItemSummaryWindow(
                    (int)cmbYear.SelectedItem)
                {
                    Owner = this
                };

            window.ShowDialog();
        }
        private void Print_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (cmbYear.SelectedItem == null)
                return;

            // The print service is given only the year, not the entries loaded here.
            PrintService.PrintAnnualSummary(
                (int)cmbYear.SelectedItem);
        }

        private void Close_Click(
            object sender,
            RoutedEventArgs e)
        {
            Close();
        }
    }
}
