namespace OMS.Shared.Resources
{
    /// <summary>
    /// Texts shared by the screens (read from the key names).
    /// </summary>
    public static class Resources
    {
        public const string DoYouWantToOpenTheFile = "Do you want to open the file?";

        public const string SuccessfullyFileSavedPath = "The file was saved successfully: ";
    }
}
