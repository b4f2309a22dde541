/*
 * Markup attribute contract that gives its name, its value and its rendered text.
 */
namespace OMS.Shared.Common.Markup;

public interface IAttribute
{
    string Name();

    string Value();

    string ToString();
}
