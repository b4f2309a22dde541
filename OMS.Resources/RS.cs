namespace OMS
{
    // The short resource names the receipt scan reads (RS), kept in CommonResource.
    public static class RS
    {
        public static string GenericErrorText => OMS.Resources.CommonResource.GenericErrorText;

        public static string ValidationErrorText => OMS.Resources.CommonResource.ValidationErrorText;
    }
}
