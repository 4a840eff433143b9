/*
 * Shows a paged preview of a history listing built from the given entries and header texts, and
 * prints it in the chosen orientation. The constructor only stores its inputs, and the first
 * preview is built once the window has loaded. Each orientation change asks PrintService for a new
 * FlowDocument, converts it into a fixed document and shows that in the viewer. Printing builds a
 * new document with the current orientation rather than reusing the previewed one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace VelviVex
{
    public partial class PrintPreviewWindow : Window
    {
        private readonly List<BookEntry> entries;
        private readonly string yearText;
        private readonly string monthText;
        private readonly string typeText;
        private readonly string itemText;
        private FlowDocument? currentDocument;

        public PrintPreviewWindow(
            List<BookEntry> entries,
            string yearText,
            string monthText,
            string typeText,
            string itemText)
        {
            InitializeComponent();

            this.entries = entries;
            this.yearText = yearText;
            this.monthText = monthText;
            this.typeText = typeText;
            this.itemText = itemText;

            // Building waits for Loaded so the radio buttons and viewer are ready.
            Loaded += PrintPreviewWindow_Loaded;
        }

        private void PrintPreviewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UpdatePreview();
        }

        private void Orientation_Checked(object sender, RoutedEventArgs e)
        {
            // Checked events raised before loading are skipped; the Loaded handler builds the
            // first preview instead.
            if (!IsLoaded)
            {
                return;
            }

            UpdatePreview();
        }

        private void UpdatePreview()
        {
            // IsChecked is a nullable bool, so an unset value counts as portrait.
            bool isLandscape = rbLandscape.IsChecked == true;

            currentDocument = PrintService.CreateHistoryDocument(
                entries,
                yearText,
                monthText,
                typeText,
                itemText,
                isLandscape);

            var fixedDocument = PrintService.CreatePreviewDocument(currentDocument);

            documentViewer.Document = fixedDocument;
            // The fit is reapplied because each new document replaces the viewer's content.
            documentViewer.FitToMaxPagesAcross(1);

            UpdatePageDisplay();
        }

        private void UpdatePageDisplay()
        {
            if (documentViewer.Document == null)
            {
                return;
            }

            int pageCount = documentViewer.Document.DocumentPaginator.PageCount;
            int currentPage = documentViewer.MasterPageNumber;

            // Page counts and numbers are clamped to at least 1, so an empty document shows "1 /
            // 1" with both buttons disabled. On page 1 of 3, Previous is disabled and Next is
            // enabled.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            if (pageCount < 1)
            {
                pageCount = 1;
            }

            txtPage.Text = $"{currentPage} / {pageCount} ページ";

            btnPrevious.IsEnabled = currentPage > 1;
            btnNext.IsEnabled = currentPage < pageCount;
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            documentViewer.PreviousPage();
            // The label and buttons are refreshed right after each move.
            UpdatePageDisplay();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            documentViewer.NextPage();
            UpdatePageDisplay();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The orientation is read again so the printed pages match the preview settings.
            bool isLandscape = rbLandscape.IsChecked == true;

            var printDocument = PrintService.CreateHistoryDocument(
                entries,
                yearText,
                monthText,
                typeText,
                itemText,
                isLandscape);

            PrintService.PrintDocument(printDocument, isLandscape);
        }

        private void documentViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // The single-page fit is reapplied when the viewer itself loads.
            documentViewer.FitToMaxPagesAcross(1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
