/*
 * Contract for sending a PipeCommandMessage asynchronously as an awaitable Task.
 */
using OMS.Shared.Common.Models.Pipe;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Helpers.Interfaces;

public interface IPipeSender
{
    Task SendCommandAsync(PipeCommandMessage pCmd);
}
