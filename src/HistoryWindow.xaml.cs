/*
 * Shows stored book entries for one year in a grid, filtered by year, month, income/expense type
 * and item, and lets the user edit, delete, export the filtered rows to an .xlsx sheet or print
 * them. The grid, the export and the print action all call GetFilteredEntries, which reloads every
 * entry from DataService and applies the current combo box selections, so they share one filter.
 * Changing the type rebuilds the item list first and then the grid. The initializing flag stops
 * the selection events raised while the constructor fills the combo boxes from loading the grid
 * early.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ClosedXML.Excel;

namespace VelviVex
{
    public partial class HistoryWindow : Window
    {
        /// <summary>
        /// Year passed in by the caller; it is used only to preselect the year combo box.
        /// </summary>
        private readonly int selectedYear;

        /// <summary>
        /// True until the constructor has filled every combo box. While it is set, the selection
        /// handlers and LoadHistory do nothing, so the grid loads once at the end rather than once
        /// per filled combo box.
        /// </summary>
        private bool initializing = true;

        public HistoryWindow(int year)
        {
            InitializeComponent();

            selectedYear = year;

            int currentYear = DateTime.Now.Year;

            // Years offered run from 2022 to five years past the current year. The items are boxed
            // ints, which GetFilteredEntries and the export cast back with (int).
            for (int y = 2022; y <= currentYear + 5; y++)
            {
                cmbYear.Items.Add(y);
            }

            cmbYear.SelectedItem = selectedYear;

            // Index 0 means all months, and the months follow at indices 1 to 12, so the selected
            // index equals the month number. GetFilteredEntries relies on this.
            cmbMonth.Items.Add("すべて");

            for (int m = 1; m <= 12; m++)
                cmbMonth.Items.Add($"{m}月");

            cmbMonth.SelectedIndex = 0;

            // These type strings are used both as BookEntry.Type values and as the argument to
            // DataService.LoadItems, so they must match the stored text exactly.
            cmbType.Items.Add("すべて");
            cmbType.Items.Add("支出");
            cmbType.Items.Add("収入");

            cmbType.SelectedIndex = 0;

            // The item list depends on the type selection, so it is filled after the type is set.
            // LoadHistory runs only after initializing is cleared, because it returns at once
            // while the flag is set.
            LoadItems();

            initializing = false;

            LoadHistory();
        }

        private void LoadItems()
        {
            // The current choice is remembered before clearing, so it can be restored if the
            // rebuilt list still contains it.
            string currentItem =
                cmbItem.SelectedItem?.ToString() ?? "すべて";

            cmbItem.Items.Clear();

            cmbItem.Items.Add("すべて");

            string type = cmbType.SelectedItem?.ToString() ?? "すべて";

            List<string> items;

            // A single type gives only that type's items. すべて gives both lists merged, with
            // duplicates removed and sorted, so a name used for both types appears once.
            if (type == "支出" || type == "収入")
            {
                items =
                    DataService.LoadItems(type);
            }
            else
            {
                items =
                    DataService.LoadItems("支出")
                        .Concat(DataService.LoadItems("収入"))
                        .Distinct()
                        .OrderBy(x => x)
                        .ToList();
            }

            foreach (string item in items)
            {
                cmbItem.Items.Add(item);
            }

            // Example: with 食費 selected, switching the type to 収入 keeps 食費 only if it is also an
            // income item; otherwise the selection falls back to すべて.
            if (cmbItem.Items.Contains(currentItem))
            {
                cmbItem.SelectedItem = currentItem;
            }
            else
            {
                cmbItem.SelectedIndex = 0;
            }
        }

        private List<BookEntry> GetFilteredEntries()
        {
            // With no year selected the result is an empty list, and the Excel export relies on
            // this before it casts the year.
            if (cmbYear.SelectedItem == null)
            {
                return new List<BookEntry>();
            }

            int year = (int)cmbYear.SelectedItem;

            // All entries are reloaded on each call, so the result reflects any edit or deletion
            // made since the last load.
            var all = DataService.LoadEntries();

            var filtered =
    all.Where(x => x.Date.Year == year);

            // Index 0 is すべて; any other index is the month number itself.
            if (cmbMonth.SelectedIndex > 0)
            {
                int month = cmbMonth.SelectedIndex;
                filtered = filtered.Where(x => x.Date.Month == month);
            }

            string type = cmbType.SelectedItem?.ToString() ?? "すべて";
            if (type != "すべて")
                filtered = filtered.Where(x => x.Type == type);

            string item = cmbItem.SelectedItem?.ToString() ?? "すべて";
            if (item != "すべて")
                filtered = filtered.Where(x => x.Item == item);

            // Newest date comes first, and entries on the same date are ordered by descending Id.
            return filtered
                   .OrderByDescending(x => x.Date)
                   .ThenByDescending(x => x.Id)
                   .ToList();
        }


        private void LoadHistory()
        {
            // This guard also applies when LoadHistory is called directly, so the constructor must
            // clear initializing before its final call.
            if (initializing)
            {
                return;
            }

            dgHistory.ItemsSource =
                GetFilteredEntries();
        }

        /// <summary>
        /// Shared handler for the filters that do not change the item list; it only refreshes the
        /// grid.
        /// </summary>
        private void Filter_SelectionChanged(
            object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (initializing)
                return;

            LoadHistory();
        }

        /// <summary>
        /// A type change must rebuild the item list before filtering, so an item that no longer
        /// belongs to the chosen type is reset to すべて before the grid is filtered.
        /// </summary>
        private void cmbType_SelectionChanged(
            object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (initializing)
                return;

            LoadItems();

            LoadHistory();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var entries = GetFilteredEntries();

                // An empty result, including the no-year case, ends here, so the year cast below
                // always has a selected item.
                if (entries.Count == 0)
                {
                    MessageBox.Show(
                        "出力するデータがありません。",
                        "Excel出力",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                    return;
                }

                int year = (int)cmbYear.SelectedItem;
                string month = cmbMonth.SelectedItem?.ToString() ?? "すべて";
                string type = cmbType.SelectedItem?.ToString() ?? "すべて";
                string item = cmbItem.SelectedItem?.ToString() ?? "すべて";

                // The default file name carries the year and the current time to the minute; for
                // example, a 2024 export starts with 2024年 and is followed by the yyyyMMdd_HHmm
                // stamp.
                var dlg = new SaveFileDialog
                {
                    Title = "Excelファイルの保存先を選択してください",
                    FileName =
                       $"VelviVex_{year}年_{DateTime.Now:yyyyMMdd_HHmm}.xlsx",
                    Filter = "Excelファイル (*.xlsx)|*.xlsx",
                    DefaultExt = ".xlsx",
                    AddExtension = true
                };

                if (dlg.ShowDialog() != true)
                {
                    return;
                }

                // Sheet layout: the title is merged across A1:E1, the filter conditions are in
                // rows 3 and 4, the column headers are in row 6, and the entries start at row 7.
                using (var workbook = new XLWorkbook())
                {
                    var ws = workbook.Worksheets.Add("入力履歴");

                    // タイトル
                    ws.Cell("A1").Value = "サクラ 帳簿管理　入力履歴";
                    ws.Range("A1:E1").Merge();

                    ws.Cell("A1").Style.Font.Bold = true;
                    ws.Cell("A1").Style.Font.FontSize = 18;
                    ws.Cell("A1").Style.Alignment.Horizontal =
                        XLAlignmentHorizontalValues.Left;

                    // 抽出条件

                    ws.Cell("A3").Value = "表示年度";
                    ws.Cell("B3").Value = $"{year}年";

                    ws.Cell("A4").Value = "月";
                    ws.Cell("B4").Value = month;

                    ws.Cell("C3").Value = "収支区分";
                    ws.Cell("D3").Value = type;

                    ws.Cell("C4").Value = "項目";
                    ws.Cell("D4").Value = item;

                    // ヘッダー行
                    ws.Cell("A6").Value = "日付";
                    ws.Cell("B6").Value = "収支区分";
                    ws.Cell("C6").Value = "項目";
                    ws.Cell("D6").Value = "金額";
                    ws.Cell("E6").Value = "備考";

                    var headerRange = ws.Range("A6:E6");

                    headerRange.Style.Font.Bold = true;

                    headerRange.Style.Alignment.Horizontal =
                        XLAlignmentHorizontalValues.Left;

                    // データ
                    int row = 7;

                    foreach (var entry in entries)
                    {
                        ws.Cell(row, 1).Value = entry.Date;
                        ws.Cell(row, 2).Value = entry.Type;
                        ws.Cell(row, 3).Value = entry.Item;
                        ws.Cell(row, 4).Value = entry.Amount;
                        ws.Cell(row, 5).Value = entry.Note ?? "";

                        row++;
                    }

                    // lastRow is the row of the last entry. entries is non-empty here, so lastRow
                    // is at least 7.
                    int lastRow = row - 1;

                    // 日付列
                    ws.Range(7, 1, lastRow, 1)
                      .Style.DateFormat.Format = "yyyy/MM/dd";

                    // 金額列
                    ws.Range(7, 4, lastRow, 4)
                      .Style.NumberFormat
                      .Format = "#,##0";

                    // 合計行
                    ws.Cell(row + 1, 3).Value = "合計";

                    // The total sits one blank row below the data. Example: 3 entries fill rows 7
                    // to 9, row ends at 10, lastRow is 9, and the total at row 11 is SUM(D7:D9).
                    ws.Cell(row + 1, 4).FormulaA1 =
                        $"SUM(D7:D{lastRow})";

                    ws.Cell(row + 1, 3).Style.Font.Bold = true;
                    ws.Cell(row + 1, 4).Style.Font.Bold = true;

                    ws.Cell(row + 1, 4)
                      .Style.NumberFormat
                      .Format = "#,##0";

                    // 罫線
                    var dataRange =
                        ws.Range(6, 1, lastRow, 5);

                    // Borders cover the header row through the last entry, A6 to E{lastRow}. The
                    // total row lies outside this range and gets no border.
                    dataRange.Style.Border.TopBorder =
                        XLBorderStyleValues.Thin;

                    dataRange.Style.Border.BottomBorder =
                        XLBorderStyleValues.Thin;

                    dataRange.Style.Border.LeftBorder =
                        XLBorderStyleValues.Thin;

                    dataRange.Style.Border.RightBorder =
                        XLBorderStyleValues.Thin;

                    dataRange.Style.Border.InsideBorder =
                        XLBorderStyleValues.Thin;

                    // Every used column is auto-fitted, then the note column is widened to at
                    // least 25 so short notes still leave room.
                    ws.Columns().AdjustToContents();

                    if (ws.Column(5).Width < 25)
                    {
                        ws.Column(5).Width = 25;
                    }

                    // Saving inside the using block writes the file before the workbook is
                    // disposed. Any exception here or above is caught and shown with its message.
                    workbook.SaveAs(dlg.FileName);
                }

                MessageBox.Show(
                    "Excelファイルを作成しました。",
                    "Excel出力",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Excel出力中にエラーが発生しました。\n\n" +
                    ex.Message,
                    "エラー",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void btnPrint_Click(
            object sender,
            RoutedEventArgs e)
        {
            // With no matching entries PrintHistory shows 印刷するデータがありません and opens no
            // preview.
            var entries = GetFilteredEntries();

            // The selections are passed as display strings, and each falls back to すべて when
            // nothing is selected. The year is passed as the text of the boxed int.
            string year =
                cmbYear.SelectedItem?.ToString() ?? "すべて";

            string month =
                cmbMonth.SelectedItem?.ToString() ?? "すべて";

            string type =
                cmbType.SelectedItem?.ToString() ?? "すべて";

            string item =
                cmbItem.SelectedItem?.ToString() ?? "すべて";

            PrintService.PrintHistory(
                entries,
                year,
                month,
                type,
                item
            );
        }
        private void btnClose_Click(
            object sender,
            RoutedEventArgs e)
        {
            Close();
        }

        private void btnDelete_Click(
            object sender,
            RoutedEventArgs e)
        {
            // A BookEntry must be selected in the grid; the type pattern also rejects a null
            // selection.
            if (dgHistory.SelectedItem
                is not BookEntry entry)
            {
                MessageBox.Show(
                    "削除するデータを選択してください。",
                    "確認",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                return;
            }

            var result =
                MessageBox.Show(
                    "選択したデータを削除しますか？",
                    "削除確認",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

            if (result
                != MessageBoxResult.Yes)
            {
                return;
            }

            // The entry is deleted by Id, then the grid is reloaded with the current filters.
            DataService.DeleteEntry(
                entry.Id);

            LoadHistory();
        }

        private void btnEdit_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (dgHistory.SelectedItem
                is not BookEntry entry)
            {
                MessageBox.Show(
                    "編集するデータを選択してください。",
                    "確認",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                return;
            }

            // The edit window opens modally with this window as owner, and the grid reloads after
            // it closes whatever the user did.
            var editWindow =
                new NewEntryWindow(entry)
                {
                    Owner = this
                };

            editWindow.ShowDialog();

            LoadHistory();
        }
    }
}
