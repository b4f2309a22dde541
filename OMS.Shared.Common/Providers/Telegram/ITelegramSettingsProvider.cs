/*
 * Exposes the Telegram access token as a read-only property.
 */
namespace OMS.Shared.Common.Providers.Telegram;

public interface ITelegramSettingsProvider
{
    string AccessToken { get; }
}
