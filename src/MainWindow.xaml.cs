/*
 * Acts as the main menu, with a year list and buttons that each open a modal sub-window owned by
 * this window. The entry, history and annual summary windows receive the selected year, while the
 * item settings and backup windows take none. Each handler blocks until its sub-window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelviVex
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            int currentYear = System.DateTime.Now.Year;

            // This is the same year range the summary window builds, so the year passed on is
            // always one of its list items.
            for (int year = 2022; year <= currentYear + 5; year++)
            {
                cmbYear.Items.Add(year);
            }

            // The current year is always in the list, so a year is selected before any handler
            // casts SelectedItem to int.
            cmbYear.SelectedItem = currentYear;
        }

        private void NewEntry_Click(object sender, RoutedEventArgs e)
        {
            // Owner keeps the dialog tied to this window.
            NewEntryWindow newEntry =
                new NewEntryWindow((int)cmbYear.SelectedItem)
                {
                    Owner = this
                };

            newEntry.ShowDialog();
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            HistoryWindow history =
                new HistoryWindow((int)cmbYear.SelectedItem)
                {
                    Owner = this
                };

            history.ShowDialog();
        }

        private void AnnualSummary_Click(object sender, RoutedEventArgs e)
        {
            AnnualSummaryWindow summary = new AnnualSummaryWindow((int)cmbYear.SelectedItem)
            {
                Owner = this
            };

            summary.ShowDialog();
        }

        private void ItemSettings_Click(object sender, RoutedEventArgs e)
        {
            ItemSettingsWindow settings = new ItemSettingsWindow()
            {
                Owner = this
            };

            settings.ShowDialog();
        }

        private void Backup_Click(object sender, RoutedEventArgs e)
        {
            BackupWindow backup = new BackupWindow()
            {
                Owner = this
            };

            backup.ShowDialog();
        }
    }
}
