/*
 * Builds and prints printed forms of book entries with WPF. PrintHistoryDirect lays out one fixed
 * page: entries are split by IsSpecialPrintTarget into ordinary and owner's-account lists,
 * CreatePrintContent adds a title and the filter conditions, and AddEntryGrid draws a bordered
 * table with a total row for each non-empty list. CreateItemSummaryDocument turns one year's
 * entries into a paged FlowDocument of per-item totals. PrintItemSummary and PrintDocument send
 * such a document to a printer, and CreatePreviewDocument copies its pages into a FixedDocument
 * for viewing on screen. Margins, fonts and row heights come from PrintStyles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VelviVex
{
    public static partial class PrintService
    {
        /// <summary>
        /// Prints the given entries on a single page, with ordinary entries and owner's-account
        /// entries in separate tables.
        /// </summary>
        public static void PrintHistoryDirect(
            List<BookEntry> entries,
            string year,
            string month,
            string type,
            string item)
        {
            // The dialog comes first; on cancel the method returns before any page is built.
            PrintDialog pd = new PrintDialog();

            pd.PageRangeSelection = PageRangeSelection.AllPages;

            if (pd.ShowDialog() != true)
                return;

            // Page size is given in WPF units. The whole printout is one FixedPage of this size,
            // so the document always has exactly one page.
            const double pageWidth = 793.7;
            const double pageHeight = 1122.5;

            FixedDocument doc = new FixedDocument();

            PageContent pageContent =
                new PageContent();

            FixedPage page =
                new FixedPage();

            page.Width = pageWidth;
            page.Height = pageHeight;

            page.Background = Brushes.White;

            // The split keeps input order: owner's-account entries go to specialEntries and all
            // others to normalEntries.
            List<BookEntry> normalEntries =
                new List<BookEntry>();

            List<BookEntry> specialEntries =
                new List<BookEntry>();

            foreach (BookEntry entry in entries)
            {
                if (IsSpecialPrintTarget(entry))
                {
                    specialEntries.Add(entry);
                }
                else
                {
                    normalEntries.Add(entry);
                }
            }

            Grid pageGrid = new Grid();

            pageGrid.Width = pageWidth;
            pageGrid.Height = pageHeight;

            pageGrid.Background = Brushes.White;

            // Content row is the page height minus the page margin and the 55-pixel footer row
            // below it. With PageMargin at 40, this row is 1122.5 - 40 - 55 = 1027.5.
            pageGrid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(
                        pageHeight -
                        PrintStyles.PageMargin -
                        55,
                        GridUnitType.Pixel)
                });

            // The 55-pixel footer row holds only an empty white border below the content.
            pageGrid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(
                        55,
                        GridUnitType.Pixel)
                });

            ScrollViewer scrollViewer =
                new ScrollViewer
                {
                    Content = CreatePrintContent(
                        normalEntries,
                        specialEntries,
                        year,
                        month,
                        type,
                        item)
                };

            // The content sits in row 0, inset by PrintStyles.PageMargin on every side.
            scrollViewer.Margin =
                new Thickness(
                    PrintStyles.PageMargin);

            Grid.SetRow(
                scrollViewer,
                0);

            pageGrid.Children.Add(
                scrollViewer);

            Border footer =
                new Border
                {
                    Background =
                        Brushes.White
                };

            Grid.SetRow(
                footer,
                1);

            pageGrid.Children.Add(
                footer);

            page.Children.Add(
                pageGrid);

            ((IAddChild)pageContent)
                .AddChild(page);

            // The FixedPage is wrapped in a PageContent through IAddChild before it can be added
            // to the document.
            doc.Pages.Add(pageContent);

            // The document is printed through its paginator under the job name 入力履歴印刷.
            pd.PrintDocument(
                doc.DocumentPaginator,
                "入力履歴印刷"
            );
        }

        private static StackPanel
            CreatePrintContent(
                List<BookEntry> normalEntries,
                List<BookEntry> specialEntries,
                string year,
                string month,
                string type,
                string item)
        {
            // Panel width is the page width less both margins; with PageMargin at 40 that is 793.7
            // - 80 = 713.7.
            StackPanel panel =
                new StackPanel
                {
                    Width = 793.7 -
                            (PrintStyles.PageMargin * 2)
                };

            panel.Children.Add(
                new TextBlock
                {
                    Text = "サクラ 帳簿管理　事業主貸・借",
                    FontSize =
                        PrintStyles.TitleFontSize,
                    FontWeight = FontWeights.Bold,
                    Margin =
                        new Thickness(0, 0, 0, 20),
                    TextAlignment =
                        TextAlignment.Center
                });

            Grid conditionGrid =
                new Grid
                {
                    Margin =
                        new Thickness(0, 0, 0, 15)
                };

            // Four equal columns hold the four filter values. Each TextBlock below is placed by
            // its index in Children, so the add order must match columns 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                conditionGrid.ColumnDefinitions.Add(
                    new ColumnDefinition());
            }

            conditionGrid.Children.Add(
                new TextBlock
                {
                    Text = $"表示年度：{year}年",
                    FontSize = 13
                });

            Grid.SetColumn(
                conditionGrid.Children[0],
                0);

            conditionGrid.Children.Add(
                new TextBlock
                {
                    Text = $"月：{month}",
                    FontSize = 13
                });

            Grid.SetColumn(
                conditionGrid.Children[1],
                1);

            conditionGrid.Children.Add(
                new TextBlock
                {
                    Text = $"収支区分：{type}",
                    FontSize = 13
                });

            Grid.SetColumn(
                conditionGrid.Children[2],
                2);

            conditionGrid.Children.Add(
                new TextBlock
                {
                    Text = $"項目：{item}",
                    FontSize = 13
                });

            Grid.SetColumn(
                conditionGrid.Children[3],
                3);

            panel.Children.Add(
                conditionGrid);

            // Sections are added only for non-empty lists, so with no entries the panel holds just
            // the title and the conditions.
            if (normalEntries.Count > 0)
            {
                AddEntryGrid(
                    panel,
                    normalEntries,
                    "事業利益");
            }

            if (specialEntries.Count > 0)
            {
                // The owner's-account section is drawn with isSpecialSection, which changes its
                // total and its deduction column.
                AddEntryGrid(
                    panel,
                    specialEntries,
                    "事業主貸",
                    true);
            }

            return panel;
        }

        /// <summary>
        /// Appends a section title and a bordered table of entries, with a total row, to the panel.
        /// </summary>
        private static void AddEntryGrid(
            StackPanel panel,
            List<BookEntry> entries,
            string sectionTitle,
            bool isSpecialSection = false)
        {
            panel.Children.Add(
                new TextBlock
                {
                    Text = sectionTitle,
                    FontSize = 16,
                    FontWeight = FontWeights.Bold,
                    Margin =
                        new Thickness(0, 10, 0, 5)
                });

            Grid grid =
                new Grid
                {
                    Margin =
                        new Thickness(0, 0, 0, 20)
                };

            // Six equal star columns match the six header texts.
            for (int i = 0; i < 6; i++)
            {
                grid.ColumnDefinitions.Add(
                    new ColumnDefinition
                    {
                        Width =
                            new GridLength(
                                1,
                                GridUnitType.Star)
                    });
            }

            grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height =
                        new GridLength(
                            PrintStyles
                                .HeaderRowHeight)
                });

            string[] headers =
            {
                "日付",
                "収支",
                "項目",
                "金額",
                "控除",
                "備考"
            };

            // The header row is row 0, with a light yellow background and a black border on every
            // cell.
            for (int col = 0;
                 col < headers.Length;
                 col++)
            {
                Border border =
                    new Border
                    {
                        Background =
                            Brushes.LightYellow,
                        BorderBrush =
                            Brushes.Black,
                        BorderThickness =
                            new Thickness(1)
                    };

                border.Child =
                    new TextBlock
                    {
                        Text = headers[col],
                        FontWeight =
                            FontWeights.Bold,
                        TextAlignment =
                            TextAlignment.Center,
                        VerticalAlignment =
                            VerticalAlignment.Center
                    };

                Grid.SetRow(border, 0);
                Grid.SetColumn(border, col);

                grid.Children.Add(border);
            }

            // Only one of these totals is used, chosen by isSpecialSection.
            decimal total = 0;
            decimal negativeTotal = 0;

            foreach (BookEntry entry in entries)
            {
                // Each entry's row index is the row count before its row is added. Entries
                // therefore take rows 1 to n, and the total row becomes n + 1.
                int row =
                    grid.RowDefinitions.Count;

                grid.RowDefinitions.Add(
                    new RowDefinition
                    {
                        Height =
                            new GridLength(
                                PrintStyles
                                    .BodyRowHeight)
                    });

                // The ordinary section sums signed amounts, while the owner's-account section sums
                // absolute values. Example: amounts -3,000 and 2,000 give 5,000 there, but -1,000
                // in an ordinary section.
                if (isSpecialSection)
                {
                    negativeTotal +=
                        Math.Abs(entry.Amount);
                }
                else
                {
                    total += entry.Amount;
                }

                string[] values =
                {
                    entry.Date
                         .ToString("yyyy/MM/dd"),
                    entry.Type,
                    entry.Item,
                    entry.Amount < 0
                        ? $"　{entry.Amount:N0}"
                        : entry.Amount.ToString("N0"),
                    isSpecialSection
                        ? "0"
                        : "",
                    entry.Note ?? ""
                };

                for (int col = 0;
                     col < values.Length;
                     col++)
                {
                    Border border =
                        new Border
                        {
                            BorderBrush =
                                Brushes.Black,
                            BorderThickness =
                                new Thickness(1)
                        };

                    // The amount column is right-aligned, the deduction column centered, and all
                    // others left-aligned.
                    TextAlignment alignment =
                        col == 3
                        ? TextAlignment.Right
                        : col == 4
                            ? TextAlignment.Center
                            : TextAlignment.Left;

                    border.Child =
                        new TextBlock
                        {
                            Text = values[col],
                            TextAlignment =
                                alignment,
                            VerticalAlignment =
                                VerticalAlignment.Center,
                            Padding =
                                new Thickness(3, 0, 3, 0)
                        };

                    Grid.SetRow(border, row);
                    Grid.SetColumn(border, col);

                    grid.Children.Add(border);
                }
            }

            // 合計行
            int totalRow =
                grid.RowDefinitions.Count;

            // The total row gets cells only in columns 2 to 4: the label, the sum and an empty
            // deduction cell. Columns 0, 1 and 5 stay blank and have no border.
            grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height =
                        new GridLength(
                            PrintStyles
                                .BodyRowHeight)
                });

            Border totalLabel =
                new Border
                {
                    BorderBrush =
                        Brushes.Black,
                    BorderThickness =
                        new Thickness(1)
                };

            totalLabel.Child =
                new TextBlock
                {
                    Text = "合計",
                    FontWeight =
                        FontWeights.Bold,
                    VerticalAlignment =
                        VerticalAlignment.Center,
                    Padding =
                        new Thickness(3, 0, 3, 0)
                };

            Grid.SetRow(totalLabel, totalRow);
            Grid.SetColumn(totalLabel, 2);

            grid.Children.Add(totalLabel);

            Border totalAmount =
                new Border
                {
                    BorderBrush =
                        Brushes.Black,
                    BorderThickness =
                        new Thickness(1)
                };

            // The amount cell shows the absolute-value sum for the owner's-account section and the
            // signed sum otherwise.
            totalAmount.Child =
                new TextBlock
                {
                    Text =
                        isSpecialSection
                        ? $"{negativeTotal:N0}"
                        : total.ToString("N0"),
                    FontWeight =
                        FontWeights.Bold,
                    TextAlignment =
                        TextAlignment.Right,
                    VerticalAlignment =
                        VerticalAlignment.Center,
                    Padding =
                        new Thickness(3, 0, 3, 0)
                };

            Grid.SetRow(totalAmount, totalRow);
            Grid.SetColumn(totalAmount, 3);

            grid.Children.Add(totalAmount);

            Border emptyDeduction =
                new Border
                {
                    BorderBrush =
                        Brushes.Black,
                    BorderThickness =
                        new Thickness(1)
                };

            emptyDeduction.Child =
                new TextBlock
                {
                    Text = "",
                    FontWeight =
                        FontWeights.Bold,
                    TextAlignment =
                        TextAlignment.Center,
                    VerticalAlignment =
                        VerticalAlignment.Center,
                    Padding =
                        new Thickness(3, 0, 3, 0)
                };

            Grid.SetRow(emptyDeduction, totalRow);
            Grid.SetColumn(emptyDeduction, 4);

            grid.Children.Add(emptyDeduction);

            panel.Children.Add(grid);
        }

        /// <summary>
        /// Prints the yearly per-item summary after the user confirms the print dialog.
        /// </summary>
        public static void PrintItemSummary(
            List<BookEntry> entries,
            int selectedYear,
            string selectedType,
            string selectedItem,
            bool isLandscape)
        {
            PrintDialog printDialog =
                new PrintDialog();

            // 用紙と印刷方向を明示的に指定する。
            printDialog.PrintTicket.PageMediaSize =
                new PageMediaSize(
                    PageMediaSizeName.ISOA4
                );

            // Paper size and orientation are set on the ticket before the dialog opens, so the
            // dialog starts with A4 in the chosen orientation.
            printDialog.PrintTicket.PageOrientation =
                isLandscape
                ? PageOrientation.Landscape
                : PageOrientation.Portrait;

            if (printDialog.ShowDialog() != true)
            {
                return;
            }

            // The document is built only after the dialog is confirmed, and is printed through its
            // paginator.
            DocumentPaginator paginator =
                ((IDocumentPaginatorSource)CreateItemSummaryDocument(
                    entries,
                    selectedYear,
                    selectedType,
                    selectedItem,
                    isLandscape
                )).DocumentPaginator;

            printDialog.PrintDocument(
                paginator,
                "VelviVex 勘定科目別合計表印刷"
            );
        }

        /// <summary>
        /// Builds the yearly per-item summary as a FlowDocument with a fixed number of lines per
        /// page. The year filter produces a new list, so the caller's list is left unchanged.
        /// </summary>
        public static FlowDocument CreateItemSummaryDocument(
            List<BookEntry> entries,
            int selectedYear,
            string selectedType,
            string selectedItem,
            bool isLandscape)
        {
            // Page size is in WPF units. Landscape swaps the portrait 1050 x 1485 to 1485 x 1050.
            double pageHeight =
                isLandscape
                ? 1050
                : 1485;

            double pageWidth =
                isLandscape
                ? 1485
                : 1050;

            // rowsPerPage sets how many summary lines go on one page, and rowHeight is the body
            // paragraph's line height.
            const double fontSize = 12;
            const double rowHeight = 17;
            const int rowsPerPage = 30;

            string title =
                "サクラ 帳簿管理\u3000勘定科目別合計表";

            // Only the selected year's entries are counted, as in CreateAnnualSummaryDocument.
            entries =
                entries
                    .Where(x => x.Date.Year == selectedYear)
                    .ToList();

            // Ordinary entries are grouped by type and normalized item name, then summed. 収入
            // groups come first, then 支出, then any other type, each sorted by item name. Example:
            // 「食費 」 with a trailing space joins 「食費」.
            var normalTargets =
                entries
                    .Where(x =>
                        !IsSpecialPrintTarget(x))
                    .GroupBy(x => new
                    {
                        x.Type,
                        Item = NormalizeItemForSummary(x)
                    })
                    .Select(g => new
                    {
                        g.Key.Type,
                        g.Key.Item,
                        Total = g.Sum(x => x.Amount)
                    })
                    .OrderByDescending(x =>
                        x.Type == "収入"
                            ? 2
                            : x.Type == "支出"
                                ? 1
                                : 0)
                    .ThenBy(x => x.Item)
                    .ToList();

            // Owner's-account entries are grouped by their exact item name, with no normalization.
            // Each group's recognition is the sum of its absolute amounts, and its deduction is
            // always 0.
            var specialTargets =
                entries
                    .Where(IsSpecialPrintTarget)
                    .GroupBy(x => x.Item)
                    .Select(g => new
                    {
                        Type = "支出",
                        Item = g.Key,

                        Recognition =
                            g.Sum(x => Math.Abs(x.Amount)),

                        Deduction = 0m
                    })
                    .OrderBy(x => x.Item)
                    .ToList();

            const string sectionTitle =
                "事業所得";

            const string grandTotalTitle =
                "事業主貸・借";

            var rows = new List<string>();

            decimal normalIncomeTotal =
                normalTargets
                    .Where(x => x.Type == "収入")
                    .Sum(x => x.Total);

            decimal normalExpenseTotal =
                normalTargets
                    .Where(x => x.Type == "支出")
                    .Sum(x => x.Total);

            // The net is the plain sum of the two totals, so expense entries lower it only when
            // their amounts are stored as negative values.
            decimal normalNetTotal =
                normalIncomeTotal + normalExpenseTotal;

            decimal specialRecognitionTotal =
                specialTargets.Sum(x => x.Recognition);

            decimal specialDeductionTotal =
                0m;

            bool hasNormalTargets =
                normalTargets.Count > 0;

            bool hasSpecialTargets =
                specialTargets.Count > 0;

            // 先に、ページへ収める全行を作成する
            if (hasNormalTargets)
            {
                // A 【type】 header line is written each time the type changes. Rows are ordered by
                // type, so each type gets one header.
                string? currentType = null;

                foreach (var row in normalTargets)
                {
                    if (currentType != row.Type)
                    {
                        currentType = row.Type;

                        rows.Add(
                            $"【{currentType}】");
                    }

                    // The item name is padded to 16 characters and the total right-aligned in 12,
                    // so a total of 12345 prints as six spaces followed by 12,345.
                    rows.Add(
                        $"   {row.Item.PadRight(16)} {row.Total,12:N0}");
                }
            }

            if (hasSpecialTargets)
            {
                // Owner's-account lines go under their own 【支出】 header, even when an ordinary 支出
                // header was already written.
                rows.Add("【支出】");

                foreach (var row in specialTargets)
                {
                    rows.Add(
                        $"   {row.Item.PadRight(16)} {row.Recognition,12:N0}");
                }
            }

            // There is at least one page even with no rows. Example: 65 rows need ceil(65 / 30) =
            // 3 pages, holding rows 0-29, 30-59 and 60-64.
            int pageCount =
                Math.Max(
                    1,
                    (int)Math.Ceiling(
                        rows.Count /
                        (double)rowsPerPage
                    )
                );

            // ColumnWidth of infinity keeps a single column across the page. Line layout relies on
            // spaces, from PadRight and the width specifiers, for alignment.
            var document =
                new FlowDocument
                {
                    PageWidth =
                        pageWidth,

                    PageHeight =
                        pageHeight,

                    PagePadding =
                        new Thickness(45),

                    FontFamily =
                        new FontFamily("MS Gothic"),

                    FontSize =
                        fontSize,

                    ColumnWidth =
                        Double.PositiveInfinity
                };

            for (
                int pageIndex = 0;
                pageIndex < pageCount;
                pageIndex++)
            {
                // One section per page, each after the first starting a new page, carrying the
                // total page count in its Tag.
                var section =
                    new Section
                    {
                        BreakPageBefore = pageIndex > 0,
                        Tag = new PrintPageNumberTag
                        {
                            TotalPages = pageCount
                        }
                    };
                {
                    // Every page repeats the title and the filter lines before its share of rows.
                    var titleParagraph =
                        new Paragraph(
                            new Run(title));
                    {
                        titleParagraph.FontSize = 18;
                        titleParagraph.FontWeight = FontWeights.Bold;
                        titleParagraph.Margin = new Thickness(0, 0, 0, 8);
                        titleParagraph.TextAlignment = TextAlignment.Left;
                        titleParagraph.LineHeight = 24;
                        titleParagraph.KeepTogether = true;
                    }
                    section.Blocks.Add(titleParagraph);

                    var paragraph =
                        new Paragraph();

                    paragraph.LineHeight =
                        rowHeight;

                    paragraph.KeepTogether =
                        true;

                    paragraph.Inlines.Add(
                        new Run($"表示年度：{selectedYear}年\n"));

                    // The three line breaks leave two blank lines between the conditions and the
                    // first row.
                    paragraph.Inlines.Add(
                        new Run($"収支区分：{selectedType}　項目：{selectedItem}\n\n\n"));

                    int startIndex =
                        pageIndex * rowsPerPage;

                    int endIndex =
                        Math.Min(
                            startIndex + rowsPerPage,
                            rows.Count);

                    for (
                        int i = startIndex;
                        i < endIndex;
                        i++)
                    {
                        paragraph.Inlines.Add(
                            new Run(rows[i] + "\n"));
                    }

                    // Totals appear only on the last page. A part's total is printed only if that
                    // part has rows, and the combined total only when both parts do; with no rows
                    // at all, the single page holds the title and the conditions only.
                    if (pageIndex == pageCount - 1)
                    {
                        if (hasNormalTargets)
                        {
                            paragraph.Inlines.Add(
                                new Run("\n"));

                            paragraph.Inlines.Add(
                                new Run(
                                    $"{sectionTitle}合計: {normalNetTotal,10:N0}\n"));
                        }

                        if (hasSpecialTargets)
                        {
                            paragraph.Inlines.Add(
                                new Run("\n"));

                            // Each label and its value are right-aligned together in a
                            // 24-character field.
                            paragraph.Inlines.Add(
                                new Run(
                                    $"{"認定 " + specialRecognitionTotal.ToString("N0"),24} " + $"{"控除 " + specialDeductionTotal.ToString("N0"),24}\n"));
                        }

                        if (hasNormalTargets && hasSpecialTargets)
                        {
                            paragraph.Inlines.Add(
                                new Run("\n"));

                            paragraph.Inlines.Add(
                                new Run("\n"));

                            // Combined total = ordinary net - recognition + deduction. Example: a
                            // net of 100,000 and a recognition of 30,000 print 70,000; the
                            // deduction is always 0 here.
                            paragraph.Inlines.Add(
                                new Run(
                                    $"{grandTotalTitle}合計: {(normalNetTotal - specialRecognitionTotal) + specialDeductionTotal,10:N0}\n"));
                        }
                    }

                    section.Blocks.Add(
                        paragraph);

                    document.Blocks.Add(
                        section);
                }
            }

            return document;
        }

        /// <summary>
        /// Prints an already built document; the preview window passes one built for its current
        /// orientation.
        /// </summary>
        public static void PrintDocument(FlowDocument document, bool isLandscape)
        {
            PrintDialog printDialog = new PrintDialog();

            // The ticket requests JIS B4 paper and the given orientation before the dialog opens,
            // and the user may still change them there.
            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.JISB4);

            printDialog.PrintTicket.PageOrientation = isLandscape ? PageOrientation.Landscape : PageOrientation.Portrait;

            if (printDialog.ShowDialog() != true) return;

            // The document is printed as passed, with its own page size and padding.
            DocumentPaginator paginator = ((IDocumentPaginatorSource)document).DocumentPaginator;

            printDialog.PrintDocument(
                paginator,
                "VelviVex 勘定科目別合計表印刷"
            );
        }

        /// <summary>
        /// Converts a flow document into a FixedDocument with one fixed page per paginated page,
        /// each sized to the source's PageWidth and PageHeight.
        /// </summary>
        public static FixedDocument CreatePreviewDocument(FlowDocument source)
        {
            FixedDocument preview = new FixedDocument();

            DocumentPaginator paginator =
                ((IDocumentPaginatorSource)source).DocumentPaginator;

            // The whole document is paginated first so that PageCount is final before the loop.
            paginator.ComputePageCount();

            for (int i = 0; i < paginator.PageCount; i++)
            {
                DocumentPage documentPage = paginator.GetPage(i);

                // Each page is copied as a picture: a page-sized rectangle painted with a
                // VisualBrush of the paginated page's visual, placed in a FixedPage so a
                // DocumentViewer can page through it.
                FixedPage page = new FixedPage
                {
                    Width = source.PageWidth,
                    Height = source.PageHeight,
                    Background = Brushes.White
                };

                page.Children.Add(
                    new Rectangle
                    {
                        Width = source.PageWidth,
                        Height = source.PageHeight,
                        Fill = new VisualBrush(documentPage.Visual)
                    });

                PageContent pageContent = new PageContent();

                ((IAddChild)pageContent).AddChild(page);

                preview.Pages.Add(pageContent);
            }

            return preview;
        }

        /// <summary>
        /// The owner's-account items, 事業主貸 and 事業主借, printed apart from the other entries.
        /// </summary>
        private static bool IsSpecialPrintTarget(BookEntry entry)
        {
            // This is an exact ordinal match with no trimming or normalization, so 「事業主貸 」 with a
            // trailing space counts as an ordinary item.
            return entry.Item == "事業主貸" || entry.Item == "事業主借";
        }

        /// <summary>
        /// Names that differ only by surrounding spaces or by full-width and half-width characters
        /// make one row.
        /// </summary>
        private static string NormalizeItemForSummary(BookEntry entry)
        {
            // FormKC folds compatibility forms, so full-width ＡＢＣ becomes ABC and a full-width
            // space becomes a normal space; Trim then strips surrounding whitespace.
            return entry.Item.Normalize(NormalizationForm.FormKC).Trim();
        }
    }
}
