/*
 * Base contract for models identified by a nullable long id; several interfaces here extend it.
 */
namespace OMS.Shared.Common.Models;

public interface IIdModel
{
    long? Id { get; set; }
}
