/*
 * Holds a nullable decimal range paired with a color string, exposed through the color selector
 * interface it implements.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Models.Shared.Dictionaries
{
    public class ColorSelectorDto : BaseDto, IColorSelectorModel
    {
        public decimal? FromValue { get; set; }
        public decimal? ToValue { get; set; }
        public string ColorValue { get; set; }
    }
}
