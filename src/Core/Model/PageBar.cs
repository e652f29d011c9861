namespace Core.Model
{
    /// <summary>
    /// Paging state of a list page: the zero-based page and selected row, the page size and the
    /// number of rows the search matched.
    /// </summary>
    public class PageBar
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int ItemsCount { get; set; }
        public int SelectedIndex { get; set; }
    }
}
