/*
 * Wraps an anchor element built from an href and link text, passing rendering and the format flag
 * through to it.
 */
using OMS.Shared.Common.Markup;

namespace OMS.Shared.Common.Emails
{
    public class EmailLink : IElement
    {
        private readonly IElement _origin;

        public EmailLink
        (
            string href,
            string name
        )
        {
            _origin =
                new A
                (
                    href,
                    name
                );
        }

        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
