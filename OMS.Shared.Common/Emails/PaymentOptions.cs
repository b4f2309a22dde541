/*
 * Renders a payment summary as a full HTML document with a single div. The div holds a localized
 * heading, the total including the card fee and the total without it, one per line. The two
 * amounts are inserted into localized format strings from Dictionary when the object is
 * constructed. AsString then just renders that prebuilt tree.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using OMS.Shared.Common.Resources;
using System.Collections.Generic;

namespace OMS.Shared.Common.Emails
{
    /// <summary>
    /// Payment summary block: a heading line, then the total with card fee and the total without
    /// it, separated by line breaks.
    /// </summary>
    public class PaymentOptions : IElement
    {
        private readonly IElement _origin;

        /// <summary>
        /// string.Format here uses the current culture at construction time, following whatever
        /// placeholder and format the Dictionary strings supply. No rounding, sign check or
        /// validation of the amounts happens in this class.
        /// </summary>
        public PaymentOptions
        (
            decimal paymentWithCcFee,
            decimal paymentWithoutCcFee
        )
        {
            // Built once in the constructor, so the amounts are fixed at construction time.
            _origin =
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
                            new Div
                                (
                                    new List<IElement>
                                    {
                                        new Span(Dictionary.PaymentOptions),
                                        new Br(),
                                        new Span(string.Format(Dictionary.PaymentTotalWithCcFee, paymentWithCcFee)),
                                        new Br(),
                                        new Span(string.Format(Dictionary.PaymentTotalWithoutCcFee, paymentWithoutCcFee))
                                    }
                                )
                            )
                        )
                    );
        }
        
        /// <summary>
        /// Passes the format flag through to the prebuilt document.
        /// </summary>
        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
