namespace OMS
{
    // Read by the code, not declared in the first commit: the short resource names the receipt
    // scan reads (RS), kept in CommonResource.
    public static class RS
    {
        public static string GenericErrorText => OMS.Resources.CommonResource.GenericErrorText;

        public static string ValidationErrorText => OMS.Resources.CommonResource.ValidationErrorText;
    }
}
