/*
 * Colors as strings: most are hex RGB codes, but YELLOW and BLACK are color names, so code reading
 * these must accept both forms.
 */
namespace OMS.Shared.Common.Constants
{
    public class ColorConstants
    {
        public const string GREEN = "#4CAF50";
        public const string ORANGE = "#F57C00";
        public const string LIGHT_ORANGE = "#EF9721";
        public const string BLUE = "#2196F3";
        public const string GREY = "#757575";
        public const string RED = "#F44336";
        public const string PURPLE = "#9C27B0";
        public const string YELLOW = "Yellow";
        public const string BLACK = "Black";
        public const string LIGHT_GREEN = "#2FDBC3";
    }
}
