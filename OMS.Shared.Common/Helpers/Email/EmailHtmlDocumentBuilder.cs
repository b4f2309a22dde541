/*
 * Wraps an HTML fragment in a minimal full document with default font styling, and leaves input
 * that is already a full document unchanged.
 */
namespace OMS.Shared.Common.Helpers.Email
{
    public static class EmailHtmlDocumentBuilder
    {
        private const string DocumentTemplate = """
            <!DOCTYPE html><html><head><meta charset="utf-8"><meta name="viewport" content="width=device-width, initial-scale=1"><style>html,body{margin:8px;font-family:'Segoe UI',Arial,sans-serif;font-size:13px;color:#000;}img{max-width:100%;}</style></head><body>{0}</body></html>
            """;

        public static string BuildDocument(string bodyHtml)
        {
            string html = bodyHtml ?? string.Empty;
            string trimmed = html.TrimStart();

            if (trimmed.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase)
                || trimmed.StartsWith("<html", StringComparison.OrdinalIgnoreCase))
            {
                // Returns the original string, leading whitespace included.
                return bodyHtml;
            }

            // Replace is used because string.Format would throw on the braces in the template's
            // CSS. Null input yields the template with an empty body.
            return DocumentTemplate.Replace("{0}", html);
        }
    }
}
