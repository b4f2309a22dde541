/*
 * Sends a text message to a recipient given by a string id.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Telegram;

public interface ITelegramProvider
{
    Task SendMessageById(string id, string message);
}
