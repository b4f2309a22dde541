namespace OMS.Resources
{
    // View and dialog texts as the receipt's convert-to-draft panel reads them, kept in
    // CommonResource.
    public static class ViewTexts
    {
        public static string WarningTitle => CommonResource.WarningTitle;

        public static string EntityConvertToDraftErrorTitle => CommonResource.EntityConvertToDraftErrorTitle;

        public static string EntityConvertToDraftErrorMessage => CommonResource.EntityConvertToDraftErrorMessage;
    }

    public static class DialogMessageTexts
    {
        public static string DeleteItemRelatedDocuments => CommonResource.DeleteItemRelatedDocuments;
    }
}
