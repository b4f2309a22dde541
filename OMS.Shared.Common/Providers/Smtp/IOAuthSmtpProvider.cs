namespace OMS.Shared.Common.Providers.Smtp;

/// <summary>
/// SMTP provider that signs in with OAuth (Google, Microsoft 365).
/// </summary>
public interface IOAuthSmtpProvider : ISmtpProvider
{
}
