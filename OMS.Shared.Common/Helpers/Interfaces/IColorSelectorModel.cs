/*
 * Color band model: a nullable decimal from/to range paired with a color string.
 */
namespace OMS.Shared.Common.Helpers.Interfaces;

public interface IColorSelectorModel
{
    decimal? FromValue { get; set; }

    decimal? ToValue { get; set; }

    string ColorValue { get; set; }
}
