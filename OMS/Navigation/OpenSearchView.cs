namespace OMS.Navigation
{
    /// <summary>
    /// View parameter keys read by the search views. AddNewSearch carries the text typed in a
    /// search box into the "add new" screen opened from it.
    /// </summary>
    public static class OpenSearchView
    {
        public const string AddNewSearch = "AddNewSearch";
    }
}
