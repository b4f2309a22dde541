/*
 * Renders a user's signature as a full HTML document with one bordered table of two rows. The
 * first row holds the signature text, centred in a padded paragraph. The second holds the
 * signature image, centred inside an H3 and capped at 400px in each direction. The constructor
 * stores both values unchanged, and they are combined only when AsString is called.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;

namespace OMS.Shared.Common.Emails
{
    /// <summary>
    /// Renders the user's signature text above the signature image, in a bordered, outset-styled
    /// table limited to 1200px width.
    /// </summary>
    public sealed class UserSignature
    {
        /// <summary>
        /// Placed directly as the paragraph content, with no trimming or null check in this class.
        /// </summary>
        private readonly string _signatureText;
        /// <summary>
        /// Image source for the second row, used as given.
        /// </summary>
        private readonly Source _imageUrl;

        /// <summary>
        /// The output keeps this parameter order: the text row sits above the image row.
        /// </summary>
        public UserSignature
        (
            string     signatureText,
            Source     imageUrl
        )
        {
            // Both fields are assigned exactly as passed, so a null text or source reaches the
            // markup builders unchanged.
            _signatureText = signatureText;
            // The image row's cell has no padding attribute, unlike the text cell's 10px. Combined
            // with the table's cellpadding of 0, the image sits flush against its cell border.
            _imageUrl      = imageUrl;
        }

        /// <summary>
        /// Emits unformatted markup so the document can be concatenated into an e-mail body.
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
                                        new P
                                        (
                                            _signatureText,
                                            new Attribute("align", "center"),
                                            new Attribute("style", "text-align: center")
                                        ),
                                        new Attribute("style", "padding: 10px")
                                    )
                                ),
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
                                        )
                                    )
                                )
                            ),
                            new Attribute("border",      "1"),
                            new Attribute("cellspacing", "3"),
                            new Attribute("cellpadding", "0"),
                            new Attribute("width",       "100%"),
                            new Attribute("style",       "width: 100%; border: outset 4.5pt; max-width: 1200px")
                        )
                    )
                )
            ).AsString(false);
    }
}
