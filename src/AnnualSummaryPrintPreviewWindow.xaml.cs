/*
 * Shows a print preview of one year's annual summary and prints it in the chosen orientation. The
 * constructor stores the entries and year, and the Loaded handler makes the first build. Each
 * rebuild reads the landscape radio button, has PrintService create a flow document, turns that
 * into a fixed preview document, and hands the result to the viewer. The page label and the
 * previous/next buttons are then refreshed from that preview document's page count and the
 * viewer's current page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace VelviVex
{
    public partial class AnnualSummaryPrintPreviewWindow : Window
    {
        private readonly List<BookEntry> entries;
private readonly int selectedYear;

/// <summary>
/// Holds the flow document from the latest rebuild, which is the source the preview document is
/// made from.
/// </summary>
private FlowDocument currentDocument;

/// <summary>
/// Holds the fixed document the viewer shows; its page count drives the page label and the
/// navigation buttons.
/// </summary>
private FixedDocument previewDocument;
       public AnnualSummaryPrintPreviewWindow(
    List<BookEntry> entries,
    int selectedYear)
{
    InitializeComponent();

    this.entries = entries;
    this.selectedYear = selectedYear;

    Loaded += AnnualSummaryPrintPreviewWindow_Loaded;
}
        

        private void AnnualSummaryPrintPreviewWindow_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            UpdatePreview();
        }

        private void Orientation_Checked(
            object sender,
            RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still running, before entries and
            // selectedYear are assigned, so rebuilding is left to the Loaded handler until the
            // window is loaded.
            if (!IsLoaded)
                return;

            UpdatePreview();
        }

      private void UpdatePreview()
{
    bool landscape =
        rbLandscape.IsChecked == true;

    // The flow document must be built before the preview document because the preview is created
    // from it.
    currentDocument =
        PrintService.CreateAnnualSummaryDocument(
            entries,
            selectedYear,
            landscape);

   previewDocument =
    PrintService.CreatePreviewDocument(
        currentDocument);

    documentViewer.Document =
        previewDocument;

    // Fitting one page across keeps each page whole in the viewer after the document has been
    // replaced.
    documentViewer.FitToMaxPagesAcross(1);

    UpdatePageDisplay();
}

        private void UpdatePageDisplay()
        {
            // With no preview built yet, the label reads zero of zero and both buttons stay
            // disabled.
            if (previewDocument == null)
            {
                txtPage.Text = "0 / 0 ページ";

                btnPrevious.IsEnabled = false;
                btnNext.IsEnabled = false;
                return;
            }

            int total =
                previewDocument.Pages.Count;

            int current =
                documentViewer.MasterPageNumber;

            // Both values are raised to at least 1, so an empty preview reads "1 / 1" with both
            // buttons disabled.
            if (current < 1)
                current = 1;

            if (total < 1)
                total = 1;

            txtPage.Text =
                $"{current} / {total} ページ";

            // For example, with 3 pages on page 1, Previous is disabled and Next is enabled; on
            // page 3 the reverse holds.
            btnPrevious.IsEnabled =
                current > 1;

            btnNext.IsEnabled =
                current < total;
        }

        private void btnPrevious_Click(
            object sender,
            RoutedEventArgs e)
        {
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
            bool landscape =
                rbLandscape.IsChecked == true;

            // Printing builds a fresh document from the same entries, year and orientation instead
            // of reusing currentDocument.
            FlowDocument document =
                PrintService.CreateAnnualSummaryDocument(
                    entries,
                    selectedYear,
                    landscape);

            PrintService.PrintDocument(
                document,
                landscape);
        }

        private void documentViewer_Loaded(
            object sender,
            RoutedEventArgs e)
        {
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
