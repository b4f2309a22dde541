namespace OMS.ViewModels.Deposit
{
    /// <summary>
    /// Values the deposit list uses when it writes an exported file.
    /// </summary>
    public static class ExportConstants
    {
        /// <summary>Buffer size, in bytes, of the copy from the export stream to the file.</summary>
        public const int BufferSize = 81920;

        public const string ExportFileTitle = "Excel file";
    }
}
