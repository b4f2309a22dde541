/*
 * Builds a full HTML email page whose body holds a single table with one cell, showing the logo
 * image centred inside an H3 heading. The table spans the full width up to 1200px, and the image
 * is capped at 400px in each direction. The page is created anew on each AsString call and
 * rendered with the format flag set to false.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;

namespace OMS.Shared.Common.Emails
{
    public sealed class CompanyLogo
    {
        /// <summary>
        /// Image source passed directly to the Img element each time the page is rendered.
        /// </summary>
        private readonly Source _imageUrl;

        public CompanyLogo
        (
            Source imageUrl
        )
        {
            _imageUrl = imageUrl;
            }

        /// <summary>
        /// Each markup element takes its children first and its attributes after them, so the
        /// attributes listed after each nested block apply to the enclosing element.
        /// </summary>
        public string AsString() =>
            new DocTypeHtml
            (
                new Html
                (
                    "en",
                    new Head
                    (
                        new Meta(new Attribute("charset", "UTF-8")),
                        new Meta
                        (
                            new Attribute("name", "viewport"),
                            new Attribute("content", "width=device-width, initial-scale=1.0")
                        )
                    ),
                    new Body
                    (
                        new Table
                        (
                            new TableBody
                            (
                                new Tr
                                (
                                    new Td
                                    (
                                        new H3
                                        (
                                            new Img
                                            (
                                                _imageUrl,
                                                new Attribute("style", "max-width: 400px; max-height: 400px")
                                            ),
                                            new Attribute("align", "center"),
                                            new Attribute("style", "text-align: center")
                                        ),
                                        new Attribute("colspan", "8"),
                                        new Attribute("style", "padding: 10px")
                                    )
                                )
                            ),
                            new Attribute("width", "100%"),
                            new Attribute("style", "width: 100%; max-width: 1200px")
                        )
                    )
                )
            ).AsString(false);
    }
}
