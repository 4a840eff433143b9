/*
 * Builds print previews and printable flow documents for the book entries. Three public entry
 * points each open a modal preview window, owned by the main window when one exists. The history
 * preview gets its entries and filter labels from the caller. The annual and item previews load
 * every entry through DataService themselves. CreateHistoryDocument and
 * CreateAnnualSummaryDocument turn a list of entries into a portrait or landscape FlowDocument
 * with a title, a bordered table built by CreateCell and income/expense totals, counting an entry
 * only when its Type is exactly 収入 or 支出.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Printing;

namespace VelviVex
{
    public static partial class PrintService
    {
        /// <summary>
        /// Opens the history preview for entries the caller has already chosen; the four texts are
        /// passed on as they are.
        /// </summary>
        public static void PrintHistory(
            List<BookEntry> entries,
            string yearText,
            string monthText,
            string typeText,
            string itemText)
        {
            // A null or empty list ends here with an information message, so no preview window is
            // created when there is nothing to print.
            if (entries == null || entries.Count == 0)
            {
                MessageBox.Show(
                    "印刷するデータがありません。",
                    "印刷",
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                return;
            }

            var previewWindow = new PrintPreviewWindow(
                entries,
                yearText,
                monthText,
                typeText,
                itemText);

            // Owner is set only when a main window exists, which keeps the dialog tied to it;
            // without one the preview still opens, just unowned.
            if (Application.Current.MainWindow != null)
            {
                previewWindow.Owner = Application.Current.MainWindow;
            }

            // ShowDialog blocks until the preview window is closed, so this method returns only
            // after the user is done with it.
            previewWindow.ShowDialog();
        }

        /// <summary>
        /// Unlike PrintHistory there is no empty check: the full entry set is loaded and passed
        /// along with the year, so any narrowing to that year happens after this point.
        /// </summary>
        public static void PrintAnnualSummary(int selectedYear)
        {
            var entries = DataService.LoadEntries();

            var previewWindow = new AnnualSummaryPrintPreviewWindow(entries, selectedYear);

            if (Application.Current.MainWindow != null)
            {
                previewWindow.Owner = Application.Current.MainWindow;
            }

            previewWindow.ShowDialog();
        }

        /// <summary>
        /// Same pattern as the annual preview, with the chosen type and item forwarded unchanged
        /// alongside the full entry set.
        /// </summary>
        public static void PrintItemSummary(int selectedYear, string selectedType, string selectedItem)
        {
            var entries = DataService.LoadEntries();

            var previewWindow = new ItemSummaryPrintPreviewWindow(
                entries,
                selectedYear,
                selectedType,
                selectedItem);

            if (Application.Current.MainWindow != null)
            {
                previewWindow.Owner = Application.Current.MainWindow;
            }

            previewWindow.ShowDialog();
        }

        public static FlowDocument CreateHistoryDocument(
            List<BookEntry> entries,
            string yearText,
            string monthText,
            string typeText,
            string itemText,
            bool landscape)
        {
            // Portrait and landscape swap the same two dimensions; pageWidth also drives the table
            // column widths further down.
            double pageWidth = landscape ? 1122 : 793;
            double pageHeight = landscape ? 793 : 1122;

            var document = new FlowDocument
            {
                PageWidth = pageWidth,
                PageHeight = pageHeight,
                PagePadding = new Thickness(40),
                ColumnWidth = double.PositiveInfinity,
                FontFamily = new FontFamily("Yu Gothic UI"),
                FontSize = 10
            };

            var title = new Paragraph(new Run("ミドリ 帳簿管理　入力履歴"))
            {
                FontSize = 20,
                FontWeight = FontWeights.Bold,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 15)
            };

            document.Blocks.Add(title);

            var condition = new Paragraph();

            // The condition line only echoes the four label texts; nothing in this method filters
            // the entries by them.
            condition.Inlines.Add(new Run("年度：" + yearText + "　"));
            condition.Inlines.Add(new Run("月：" + monthText + "　"));
            condition.Inlines.Add(new Run("収支区分：" + typeText + "　"));
            condition.Inlines.Add(new Run("項目：" + itemText));

            condition.Margin = new Thickness(0, 0, 0, 12);

            document.Blocks.Add(condition);

            // The 40-unit padding takes 80 in total, so subtracting 100 leaves 20 units of slack
            // inside the page; in portrait, 793 - 100 gives 693.
            double tableWidth = pageWidth - 100;

            var table = new Table
            {
                CellSpacing = 0
            };

            // The five fractions add up to 1.00. In portrait the date column is 693 × 0.15 ≈ 104
            // and the remarks column 693 × 0.40 = 277.2. Changing one fraction means rebalancing
            // the others, or the columns no longer sum to tableWidth.
            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.15)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.12)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.18)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.15)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.40)
            });

            // One row group holds the header row followed by every data row in list order.
            var group = new TableRowGroup();
            table.RowGroups.Add(group);

            var header = new TableRow();

            header.Cells.Add(CreateCell("日付", true));
            header.Cells.Add(CreateCell("収支区分", true));
            header.Cells.Add(CreateCell("項目", true));
            header.Cells.Add(CreateCell("金額", true));
            header.Cells.Add(CreateCell("備考", true));

            group.Rows.Add(header);

            decimal incomeTotal = 0;
            decimal expenseTotal = 0;

            foreach (var entry in entries)
            {
                var row = new TableRow();

                // Dates use a fixed yyyy/MM/dd pattern, and amounts use N0, which adds thousands
                // separators and shows no decimal places.
                row.Cells.Add(CreateCell(entry.Date.ToString("yyyy/MM/dd"), false));
                row.Cells.Add(CreateCell(entry.Type, false));
                row.Cells.Add(CreateCell(entry.Item, false));
                row.Cells.Add(CreateCell($"{entry.Amount:N0} 円", false));
                // A null Note becomes an empty cell rather than being passed to Run as null.
                row.Cells.Add(CreateCell(entry.Note ?? "", false));

                group.Rows.Add(row);

                // Matching is exact string equality. An entry of any other type is still listed in
                // the table but adds to neither total.
                if (entry.Type == "収入")
                {
                    incomeTotal += entry.Amount;
                }
                else if (entry.Type == "支出")
                {
                    expenseTotal += entry.Amount;
                }
            }

            document.Blocks.Add(table);

            var total = new Paragraph();

            total.Margin = new Thickness(0, 15, 0, 0);
            total.TextAlignment = TextAlignment.Right;
            total.FontWeight = FontWeights.Bold;

            total.Inlines.Add(new Run($"収入合計：{incomeTotal:N0} 円　　"));
            total.Inlines.Add(new Run($"支出合計：{expenseTotal:N0} 円　　"));
            // The balance is income minus expense and can be negative; for example, income 50,000
            // and expense 80,000 print as -30,000.
            total.Inlines.Add(new Run($"収支：{incomeTotal - expenseTotal:N0} 円"));

            document.Blocks.Add(total);

            return document;
        }

        public static FlowDocument CreateAnnualSummaryDocument(
            List<BookEntry> entries,
            int selectedYear,
            bool landscape)
        {
            // Same page sizing as the history document; only the base font size differs.
            double pageWidth = landscape ? 1122 : 793;
            double pageHeight = landscape ? 793 : 1122;

            var document = new FlowDocument
            {
                PageWidth = pageWidth,
                PageHeight = pageHeight,
                PagePadding = new Thickness(40),
                ColumnWidth = double.PositiveInfinity,
                FontFamily = new FontFamily("Yu Gothic UI"),
                FontSize = 12
            };

            var title = new Paragraph(new Run("ミドリ 帳簿管理　年間集計"))
            {
                FontSize = 22,
                FontWeight = FontWeights.Bold,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 15)
            };

            document.Blocks.Add(title);

            var yearParagraph = new Paragraph(new Run($"表示年度：{selectedYear}年"))
            {
                FontSize = 14,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(0, 0, 0, 15)
            };

            document.Blocks.Add(yearParagraph);

            decimal incomeTotal = 0;
            decimal expenseTotal = 0;

            // This first pass gives the yearly totals shown above the table; only the year part of
            // each date is compared.
            foreach (var entry in entries)
            {
                if (entry.Date.Year != selectedYear)
                    continue;

                if (entry.Type == "収入")
                {
                    incomeTotal += entry.Amount;
                }
                else if (entry.Type == "支出")
                {
                    expenseTotal += entry.Amount;
                }
            }

            decimal balanceTotal = incomeTotal - expenseTotal;

            var totalParagraph = new Paragraph
            {
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };

            totalParagraph.Inlines.Add(new Run($"年間収入：{incomeTotal:N0} 円　　　"));
            totalParagraph.Inlines.Add(new Run($"年間支出：{expenseTotal:N0} 円　　　"));
            totalParagraph.Inlines.Add(new Run($"年間収支：{balanceTotal:N0} 円"));

            document.Blocks.Add(totalParagraph);

            // Same 100-unit reduction as the history table, so portrait again gives a 693-wide
            // table.
            double tableWidth = pageWidth - 100;

            var table = new Table
            {
                CellSpacing = 0
            };

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.15)
            });

            // Together with the 0.15 month column, 0.283 + 0.283 + 0.284 makes 1.00, splitting the
            // rest almost evenly among the three amount columns.
            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.283)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.283)
            });

            table.Columns.Add(new TableColumn
            {
                Width = new GridLength(tableWidth * 0.284)
            });

            var group = new TableRowGroup();
            table.RowGroups.Add(group);

            var header = new TableRow();

            header.Cells.Add(CreateCell("月", true));
            header.Cells.Add(CreateCell("収入", true));
            header.Cells.Add(CreateCell("支出", true));
            header.Cells.Add(CreateCell("収支", true));

            group.Rows.Add(header);

            // Each of the twelve months rescans the whole list, so the work is 12 × entries.Count
            // checks. The table always has twelve rows, showing 0 円 for a month with no entries.
            // The monthly sums add up to the yearly totals because both use the same year and type
            // tests.
            for (int month = 1; month <= 12; month++)
            {
                decimal monthIncome = 0;
                decimal monthExpense = 0;

                foreach (var entry in entries)
                {
                    if (entry.Date.Year != selectedYear)
                        continue;

                    if (entry.Date.Month != month)
                        continue;

                    if (entry.Type == "収入")
                    {
                        monthIncome += entry.Amount;
                    }
                    else if (entry.Type == "支出")
                    {
                        monthExpense += entry.Amount;
                    }
                }

                // A month whose expenses exceed its income shows a negative balance here,
                // formatted the same way as the yearly figure.
                decimal monthBalance = monthIncome - monthExpense;

                var row = new TableRow();

                row.Cells.Add(CreateCell($"{month}月", false));
                row.Cells.Add(CreateCell($"{monthIncome:N0} 円", false));
                row.Cells.Add(CreateCell($"{monthExpense:N0} 円", false));
                row.Cells.Add(CreateCell($"{monthBalance:N0} 円", false));

                group.Rows.Add(row);
            }

            document.Blocks.Add(table);

            return document;
        }

        /// <summary>
        /// Wraps text in a paragraph inside a bordered cell; every caller passes the header flag
        /// explicitly.
        /// </summary>
        private static TableCell CreateCell(string text, bool header = false)
        {
            var paragraph = new Paragraph(new Run(text))
            {
                Margin = new Thickness(2)
            };

            // Header cells are bold and centred; data cells keep the paragraph's default
            // alignment.
            if (header)
            {
                paragraph.FontWeight = FontWeights.Bold;
                paragraph.TextAlignment = TextAlignment.Center;
            }

            // Each cell draws its own 0.5 gray border. With CellSpacing 0 on both tables,
            // neighbouring borders meet without gaps, while the 4-unit padding keeps text off the
            // lines.
            return new TableCell(paragraph)
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(0.5),
                Padding = new Thickness(4)
            };
        }
    }
}
