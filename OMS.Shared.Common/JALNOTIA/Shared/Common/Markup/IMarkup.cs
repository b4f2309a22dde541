/*
 * Builds markup text from small objects. Attributes render as name="value" with the value
 * HTML-encoded. ElementWrap wraps its children between an opening and a closing tag and renders
 * them recursively through AsString. Subclasses supply the tag, children and attributes through
 * the protected constructors.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Markup
{
    public interface IElement
    {
        string AsString(bool format = false);
    }

    public interface IAttribute
    {
        string Name();
        string Value();
    }

    public sealed class Attribute : IAttribute
    {
        private readonly string _name;
        private readonly string _value;

        public Attribute(string name, string value)
        {
            this._name = name;
            this._value = value;
        }

        public string Name()
        {
            return this._name;
        }

        public string Value()
        {
            return this._value;
        }

        public override string ToString()
        {
            // Only the value is encoded and the name is inserted as given, so Attribute("title",
            // "a<b") renders as title="a&lt;b".
            return this._name + "=\"" + System.Net.WebUtility.HtmlEncode(this._value) + "\"";
        }
    }

    public class HtmlChildren : List<IElement>
    {
        public HtmlChildren(IEnumerable<IElement> collection) : base(collection)
        {
        }

        /// <summary>
        /// The params form lets children be listed inline, such as new HtmlChildren(a, b).
        /// </summary>
        public HtmlChildren(params IElement[] collection) : base(collection)
        {
        }
    }

    public abstract class ElementWrap : IElement
    {
        private readonly string _tag;
        private readonly IEnumerable<IElement> _children;
        private readonly IEnumerable<string> _attributes;

        /// <summary>
        /// With no attributes an empty list is used, so AsString emits a bare "&lt;tag&gt;".
        /// </summary>
        protected ElementWrap(string tag, IEnumerable<IElement> children) : this(tag, children, new List<string>())
        {
        }

        /// <summary>
        /// Select is deferred, so each attribute's ToString runs every time AsString enumerates the
        /// sequence.
        /// </summary>
        protected ElementWrap(string tag, IEnumerable<IElement> children, IEnumerable<IAttribute> attributes) : this(tag,
            children, attributes.Select(a => a.ToString()))
        {
        }

        protected ElementWrap(string tag, IEnumerable<IElement> children, IEnumerable<string> attributes)
        {
            // The sequences are kept as passed, not copied, so later changes to a caller's list
            // show up in later output.
            this._children = children;
            this._attributes = attributes;
            this._tag = tag;
        }

        public string AsString(bool format = false)
        {
            var output = new List<string>();

            if (this._attributes.Any())
            {
                var attributes = string.Join(" ", this._attributes);
                output.Add($"<{this._tag} {attributes}>");
            }
            else
            {
                output.Add($"<{this._tag}>");
            }


            output.AddRange(this._children.Select(c => c.AsString(format)));
            output.Add($"</{this._tag}>");

            // Formatting only puts each tag on its own line, without indentation. A <p> holding an
            // empty <b> becomes "<p>\r\n<b>\r\n</b>\r\n</p>" with format, or "<p><b></b></p>"
            // without it.
            return string.Join(format ? "\r\n" : "", output);
        }
    }
}
