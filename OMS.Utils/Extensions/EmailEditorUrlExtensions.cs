namespace OMS.Utils.Extensions;

public static class EmailEditorUrlExtensions
{
    public static string GetEmailEditorUrl(this IAppConfig? appConfig)
    {
        string baseUrl = appConfig?.BaseWebPortalUrl ?? string.Empty;
        string trimmed = baseUrl.TrimEnd('/');

        return !string.IsNullOrEmpty(trimmed)
            ? trimmed + "/email-editor"
            : "about:blank"; // Blank page when the base URL is not configured
    }
}
