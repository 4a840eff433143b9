namespace VelviVex
{
    /// <summary>
    /// Set on each page's Section.Tag in the 勘定科目別合計表 so the page knows the page count.
    /// </summary>
    public class PrintPageNumberTag
    {
        public int TotalPages { get; set; }
    }
}
