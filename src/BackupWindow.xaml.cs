/*
 * Copies the ledger database file to a location the user picks, and copies a chosen backup file
 * back over it. Both handlers build the database path the same way DataService does, under the
 * local application data folder. Any exception in either handler is caught and shown to the user
 * together with its message. Restore asks for confirmation before it overwrites anything, and
 * afterwards it tells the user to restart the app.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace VelviVex
{
    public partial class BackupWindow : Window
    {
        public BackupWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This path must stay the same as the database file DataService opens, or backup and
        /// restore would work on a different file.
        /// </summary>
        private string GetDatabasePath()
        {
            return Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData),
                "VelviVex",
                "VelviVex.db");
        }

        private void Backup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sourcePath = GetDatabasePath();

                // Nothing is copied if the database has never been created.
                if (!File.Exists(sourcePath))
                {
                    MessageBox.Show(
                        "帳簿データが見つかりません。",
                        "バックアップ",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }

                // The suggested name carries the year, month, day, 24-hour hour and minute, so
                // backups made in different minutes get different default names.
                string defaultFileName =
                    $"VelviVex_Backup_{DateTime.Now:yyyyMMdd_HHmm}.db";

                SaveFileDialog dialog = new SaveFileDialog
                {
                    Title = "バックアップの保存先を選択してください",
                    FileName = defaultFileName,
                    Filter = "VelviVex バックアップ (*.db)|*.db",
                    DefaultExt = ".db",
                    AddExtension = true
                };

                if (dialog.ShowDialog() != true)
                    return;

                // Passing true lets the copy replace an existing file at the chosen path.
                File.Copy(sourcePath, dialog.FileName, true);

                MessageBox.Show(
                    "バックアップが完了しました。",
                    "バックアップ完了",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "バックアップ中にエラーが発生しました。\n\n" + ex.Message,
                    "エラー",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog
                {
                    Title = "復元するバックアップを選択してください",
                    Filter = "VelviVex バックアップ (*.db)|*.db",
                    DefaultExt = ".db",
                    CheckFileExists = true
                };

                bool? result = dialog.ShowDialog();

                if (result != true)
                    return;

                // The copy happens only after a Yes, because it replaces the current ledger file
                // outright.
                var confirm = MessageBox.Show(
                    "バックアップから復元すると、現在の帳簿データは置き換えられます。\n\n復元を実行してよろしいですか？",
                    "復元の確認",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning);

                if (confirm != MessageBoxResult.Yes)
                    return;

                string destinationPath = GetDatabasePath();
                string destinationFolder =
                    Path.GetDirectoryName(destinationPath);

                // The folder is created first so a restore also works on a machine where the app
                // has never stored any data.
                if (!string.IsNullOrEmpty(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }

                // The backup file is copied byte for byte over the live database, replacing it
                // completely.
                File.Copy(
                    dialog.FileName,
                    destinationPath,
                    true);

                // The message asks the user to restart the app so the restored data is fully
                // applied.
                MessageBox.Show(
                    "復元が完了しました。\n\n復元したデータを確実に反映するため、アプリを一度終了して再起動してください。",
                    "復元完了",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "復元中にエラーが発生しました。\n\n" + ex.Message,
                    "エラー",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
