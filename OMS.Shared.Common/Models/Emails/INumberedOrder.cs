/*
 * Anything that exposes a read-only order number string.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface INumberedOrder
{
    string Number { get; }
}
