namespace OMS
{
    // The texts of the back office as the quick item receipt reads them
    // (Languages.BackOffice.Global), kept in CommonResource.
    public static class Languages
    {
        public static class BackOffice
        {
            public static class Global
            {
                public static string NoItemReceiptCreatedMessage => OMS.Resources.CommonResource.NoItemReceiptCreatedMessage;
            }
        }
    }
}
