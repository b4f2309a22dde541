namespace OMS.ViewModels.Bill.List
{
    /// <summary>
    /// ViewParams keys that the bill list screens write and the screens they open read.
    /// </summary>
    internal static class VNames
    {
        public const string InputFilterParams = "InputFilterParams";

        public const string InputModel = "InputModel";

        public const string InputParameter = "InputParameter";

        public const string OutputParameter = "OutputParameter";
    }
}
