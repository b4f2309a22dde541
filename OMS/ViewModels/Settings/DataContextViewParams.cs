namespace OMS.ViewModels.Settings
{
    /// <summary>
    /// Keys of values a view model puts in ViewParams for the view it opens.
    /// </summary>
    public static class DataContextViewParams
    {
        /// <summary>
        /// The external page (e.g. a sign-in URL) the opened view shows.
        /// </summary>
        public const string ExternalUrl = "ExternalUrl";
    }
}
