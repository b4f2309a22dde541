/*
 * Forwarder of a task email; a non-null UserId marks them as matched.
 */
namespace OMS.Shared.Common.Providers.Smtp;

public class IncomingTaskEmailForwarder
{
    public string Email { get; set; } = null!;
    public string? Name { get; set; }
    public long? UserId { get; set; }
}
