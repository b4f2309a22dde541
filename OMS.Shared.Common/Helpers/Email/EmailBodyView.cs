/*
 * Ways an email body can be shown. Rich is 0 and the default.
 */
namespace OMS.Shared.Common.Helpers.Email;

public enum EmailBodyView
{
    Rich = 0,
    FallbackPreview = 1,
    Plain = 2,
    Preview = 3,
}
