/*
 * Markup element that renders itself as a string, unformatted unless format is true.
 */
namespace OMS.Shared.Common.Markup;

public interface IElement
{
    string AsString(bool format = false);
}
