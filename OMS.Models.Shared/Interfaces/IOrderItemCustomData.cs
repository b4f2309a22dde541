/*
 * Adds a read-only nullable Id to the base custom data contract.
 */
namespace OMS.Models.Shared.Interfaces;

public interface IOrderItemCustomData : IBaseOrderItemCustomData
{
    long? Id { get; }
}
