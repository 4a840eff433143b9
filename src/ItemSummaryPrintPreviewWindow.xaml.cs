/*
 * Shows a paged preview of the yearly per-item summary for the given entries and filter values,
 * with a portrait or landscape choice, page navigation and printing. UpdatePreview asks
 * PrintService for a FlowDocument in the chosen orientation and converts it to a FixedDocument for
 * the DocumentViewer. UpdatePageDisplay then reads the viewer's current page to set the page label
 * and the previous and next buttons. Printing builds a fresh FlowDocument with the current
 * orientation rather than reusing the preview.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace VelviVex
{
    public partial class ItemSummaryPrintPreviewWindow : Window
    {
        /// <summary>
        /// These inputs are fixed at construction, and every preview and print rebuilds from them.
        /// </summary>
        private readonly List<BookEntry> entries;
        private readonly int selectedYear;
        private readonly string selectedType;
        private readonly string selectedItem;

        /// <summary>
        /// These hold the latest flow and fixed documents from UpdatePreview; the fixed one also
        /// supplies the page count.
        /// </summary>
        private FlowDocument? currentDocument;
        private FixedDocument? previewDocument;

        public ItemSummaryPrintPreviewWindow(
            List<BookEntry> entries,
            int selectedYear,
            string selectedType,
            string selectedItem)
        {
            InitializeComponent();

            this.entries = entries;
            this.selectedYear = selectedYear;
            this.selectedType = selectedType;
            this.selectedItem = selectedItem;

            // The preview is built on Loaded, once the radio buttons and the viewer exist.
            Loaded += ItemSummaryPrintPreviewWindow_Loaded;
        }

        private void ItemSummaryPrintPreviewWindow_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            UpdatePreview();
        }

        private void Orientation_Checked(
            object sender,
            RoutedEventArgs e)
        {
            // Checked events raised before the window has loaded are skipped, and the Loaded
            // handler builds the first preview instead.
            if (!IsLoaded)
            {
                return;
            }

            UpdatePreview();
        }

        private void UpdatePreview()
        {
            bool isLandscape =
                rbLandscape.IsChecked == true;

            currentDocument =
                PrintService.CreateItemSummaryDocument(
                    entries,
                    selectedYear,
                    selectedType,
                    selectedItem,
                    isLandscape
                );

            previewDocument =
                PrintService.CreatePreviewDocument(
                    currentDocument
                );

            documentViewer.Document = previewDocument;

            // The zoom is reset after each new document so one page fills the width.
            documentViewer.FitToMaxPagesAcross(1);

            UpdatePageDisplay();
        }

        private void UpdatePageDisplay()
        {
            // Before any preview exists, the label reads 0 / 0 and both buttons are disabled.
            if (previewDocument == null)
            {
                txtPage.Text = "0 / 0 ページ";
                btnPrevious.IsEnabled = false;
                btnNext.IsEnabled = false;
                return;
            }

            int totalPages =
                previewDocument.Pages.Count;

            int currentPage =
                documentViewer.MasterPageNumber;

            // Both values are clamped to at least 1. Example: on page 2 of 3 the label reads 2 / 3
            // and both buttons are enabled; on page 3 only previous is enabled.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            if (totalPages < 1)
            {
                totalPages = 1;
            }

            txtPage.Text =
                $"{currentPage} / {totalPages} ページ";

            btnPrevious.IsEnabled =
                currentPage > 1;

            btnNext.IsEnabled =
                currentPage < totalPages;
        }

        private void btnPrevious_Click(
            object sender,
            RoutedEventArgs e)
        {
            // The page is changed first, then the label and buttons are refreshed from the
            // viewer's new page number.
            documentViewer.PreviousPage();

            UpdatePageDisplay();
        }

        private void btnNext_Click(
            object sender,
            RoutedEventArgs e)
        {
            documentViewer.NextPage();

            UpdatePageDisplay();
        }
        private void btnPrint_Click(
            object sender,
            RoutedEventArgs e)
        {
            bool isLandscape =
                rbLandscape.IsChecked == true;

            FlowDocument printDocument =
                PrintService.CreateItemSummaryDocument(
                    entries,
                    selectedYear,
                    selectedType,
                    selectedItem,
                    isLandscape
                );

            // PrintDocument shows its own print dialog; cancelling it prints nothing.
            PrintService.PrintDocument(
                printDocument,
                isLandscape
            );
        }

        private void documentViewer_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // Fitting and refreshing again when the viewer loads keeps the zoom and the page label
            // in step with the current document.
            documentViewer.FitToMaxPagesAcross(1);

            UpdatePageDisplay();
        }

        private void btnClose_Click(
            object sender,
            RoutedEventArgs e)
        {
            Close();
        }
    }
}
