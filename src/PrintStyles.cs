namespace VelviVex
{
    /// <summary>
    /// Sizes in WPF units for the one-page history print on A4.
    /// </summary>
    public static class PrintStyles
    {
        public const double PageMargin = 40;
        public const double TitleFontSize = 20;
        public const double HeaderRowHeight = 24;
        public const double BodyRowHeight = 20;
    }
}
