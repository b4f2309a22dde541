/*
 * Builds HTML as a tree of IElement objects and renders it to a string through AsString. Paired
 * tags derive from ElementWrap and differ only in their tag name and in constructor overloads.
 * These wrap a single child in HtmlChildren and send IAttribute or string attributes on to the
 * base. Self-closing tags (meta, img, br) keep their own attribute strings and render them
 * directly. DocTypeHtml puts the doctype line before an Html tree, PlainText encodes text, and
 * Source supplies an image URL from a delegate. Rendering is recursive: each element calls
 * AsString on its children and passes the same format flag down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Helpers;

namespace OMS.Shared.Common.Markup
{
    #region Elements

    /// <summary>
    /// Self-closing meta tag. Attribute objects are rendered through Attribute.ToString, so their
    /// values are HTML-encoded; raw strings are written as given.
    /// </summary>
    public sealed class Meta : IElement
    {
        /// <summary>
        /// On the IAttribute constructors this is a lazy Select, so each attribute's ToString runs
        /// again on every AsString call. On the params string constructor it is a List copied from
        /// the array.
        /// </summary>
        private readonly IEnumerable<string> _attributes;

        /// <summary>
        /// The array is copied into a new List before the Select, so changing the caller's array
        /// after construction does not change the output.
        /// </summary>
        public Meta(params IAttribute[] attributes) : this(
            attributes: new List<IAttribute>(attributes))
        {
        }

        /// <summary>
        /// The Select is not run here. A sequence passed in directly is enumerated at each render,
        /// so items added to it later are rendered too.
        /// </summary>
        public Meta(IEnumerable<IAttribute> attributes) : this(
            attributes.Select(a => a.ToString()))
        {
        }

        public Meta(params string[] attributes) : this(
            attributes: new List<string>(attributes))
        {
        }

        /// <summary>
        /// A sequence passed here is stored without copying.
        /// </summary>
        public Meta(IEnumerable<string> attributes)
        {
            this._attributes = attributes;
        }

        /// <summary>
        /// With no attributes this gives "&lt;meta/&gt;"; format is ignored because the tag has no
        /// children.
        /// </summary>
        public string AsString(bool format = false)
        {
            // Any and the later Join each enumerate the attributes, so a lazy source is walked
            // twice per call.
            if (this._attributes.Any())
            {
                var attributes = string.Join(" ", this._attributes);
                // Example: Attribute("charset", "utf-8") gives <meta charset="utf-8"/>. One space
                // follows the tag name, attributes are joined by single spaces, and none comes
                // before the slash.
                return $"<meta {attributes}/>";
            }

            return $"<meta/>";
        }
    }

    /// <summary>
    /// Puts the doctype line before the html element, on its own line when format is true.
    /// </summary>
    public sealed class DocTypeHtml : IElement
    {
        /// <summary>
        /// Typed as Html rather than IElement, so the doctype line can only precede an html tree.
        /// </summary>
        private readonly Html _html;

        public DocTypeHtml(Html html)
        {
            this._html = html;
        }

        public string AsString(bool format = false)
        {
            // The html tree is rendered with the same format flag, so when format is set its
            // nested parts also go on separate lines.
            var wrapped = new List<string>
            {
                "<!DOCTYPE html>",
                this._html.AsString(format)
            };

            // Without format the two parts touch, as in <!DOCTYPE html><html>...</html>.
            return string.Join(format ? "\r\n" : "", wrapped);
        }
    }

    /// <summary>
    /// Text node. Its content is HTML-encoded, so "a&lt;b" is written as "a&amp;lt;b"; markup
    /// cannot be injected through it.
    /// </summary>
    public sealed class PlainText : IElement
    {
        private readonly string _text;

        public PlainText(string text = "")
        {
            this._text = text;
        }

        public string AsString(bool format = false)
        {
            // The text is encoded on every AsString call; the encoded form is not stored.
            return System.Net.WebUtility.HtmlEncode(this._text);
        }
    }

    public sealed class Table : ElementWrap
    {
        /// <summary>
        /// An empty string array is passed so the call resolves to the string-attribute overload.
        /// </summary>
        public Table(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        /// <summary>
        /// The single child is wrapped in a new HtmlChildren so the call reaches one of the
        /// sequence constructors below.
        /// </summary>
        public Table(IElement child, params string[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Table(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        /// <summary>
        /// ElementWrap stores the string array as given, so these attributes are written unescaped,
        /// and a later change to the array shows up at render.
        /// </summary>
        public Table(IEnumerable<IElement> children, params string[] attributes) : base("table", children, attributes)
        {
        }

        /// <summary>
        /// IAttribute arrays go to ElementWrap's IAttribute overload. It converts each one with
        /// ToString, encoding the value, lazily on every render.
        /// </summary>
        public Table(IEnumerable<IElement> children, params IAttribute[] attributes) : base("table", children,
            attributes)
        {
        }
    }

    public class Th : ElementWrap
    {
        /// <summary>
        /// The empty string array picks the string-attribute path, so the cell renders as
        /// &lt;th&gt; with no attributes.
        /// </summary>
        public Th(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public Th(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Th(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Th(IEnumerable<IElement> children, params string[] attributes) : base("th", children, attributes)
        {
        }

        public Th(IEnumerable<IElement> children, params IAttribute[] attributes) : base("th", children, attributes)
        {
        }
    }

    public sealed class Td : ElementWrap
    {
        /// <summary>
        /// Example: Td(new PlainText("5")) gives &lt;td&gt;5&lt;/td&gt; when format is false.
        /// </summary>
        public Td(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public Td(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Td(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Td(IEnumerable<IElement> children, params string[] attributes) : base("td", children, attributes)
        {
        }

        public Td(IEnumerable<IElement> children, params IAttribute[] attributes) : base("td", children, attributes)
        {
        }
    }

    public sealed class TableBody : ElementWrap
    {
        public TableBody(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public TableBody(IElement child, params string[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public TableBody(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        /// <summary>
        /// Lets rows be passed inline. The array is copied into HtmlChildren, and with no arguments
        /// the result is &lt;tbody&gt;&lt;/tbody&gt;.
        /// </summary>
        public TableBody(params IElement[] children) : this(children: new HtmlChildren(children), new string[0])
        {
        }

        /// <summary>
        /// HtmlChildren materialises a lazy sequence once here, so it is not re-run at each render.
        /// Constructors that pass children straight to the base do re-run it.
        /// </summary>
        public TableBody(IEnumerable<IElement> children) : this(children: new HtmlChildren(children), new string[0])
        {
        }

        public TableBody(IEnumerable<IElement> children, params string[] attributes) : base("tbody", children,
            attributes)
        {
        }

        public TableBody(IEnumerable<IElement> children, params IAttribute[] attributes) : base("tbody", children,
            attributes)
        {
        }
    }

    public sealed class Tr : ElementWrap
    {
        public Tr(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public Tr(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Tr(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        /// <summary>
        /// The sequence is stored as passed, so cells added to a list after construction still
        /// appear when the row is rendered.
        /// </summary>
        public Tr(IEnumerable<IElement> children, params string[] attributes) : base("tr", children, attributes)
        {
        }

        public Tr(IEnumerable<IElement> children, params IAttribute[] attributes) : base("tr", children, attributes)
        {
        }
    }

    public sealed class Html : ElementWrap
    {
        /// <summary>
        /// Head is rendered before body. lang becomes the only attribute, and Attribute
        /// HTML-encodes its value.
        /// </summary>
        public Html(string lang, IElement head, IElement body) : this(children: new HtmlChildren {head, body},
            attributes: new Attribute("lang", lang))
        {
        }

        /// <summary>
        /// Unlike Table, Html converts attributes to strings once, here, with ToArray, so their
        /// text is fixed at construction.
        /// </summary>
        public Html(IEnumerable<IElement> children, params IAttribute[] attributes) : this(children,
            attributes.Select(a => a.ToString()).ToArray())
        {
        }

        public Html(IElement child, params IAttribute[] attributes) : this(
            children: new HtmlChildren {child}, attributes.Select(a => a.ToString()).ToArray())
        {
        }

        public Html(IElement child, params string[] attributes) : this(
            children: new HtmlChildren {child}, attributes)
        {
        }

        public Html(IEnumerable<IElement> children, params string[] attributes) : base("html", children, attributes)
        {
        }
    }

    public sealed class Head : ElementWrap
    {
        /// <summary>
        /// The params array goes to the base without copying. Head() with no children renders
        /// &lt;head&gt;&lt;/head&gt;.
        /// </summary>
        public Head(params IElement[] children) : this(children, new string[0])
        {
        }

        public Head(IEnumerable<IElement> children, params string[] attributes) : base("head", children, attributes)
        {
        }
    }

    public sealed class Body : ElementWrap
    {
        public Body(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public Body(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Body(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Body(IEnumerable<IElement> children, params string[] attributes) : base("body", children, attributes)
        {
        }

        public Body(IEnumerable<IElement> children, params IAttribute[] attributes) : base("body", children, attributes)
        {
        }
    }

    public class Div : ElementWrap
    {
        public Div(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public Div(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Div(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Div(params IElement[] children) : this(children: new HtmlChildren(children), new string[0])
        {
        }

        /// <summary>
        /// As in TableBody, HtmlChildren copies the sequence once, so a lazy source is not re-run
        /// on each render.
        /// </summary>
        public Div(IEnumerable<IElement> children) : this(children: new HtmlChildren(children), new string[0])
        {
        }

        public Div(IEnumerable<IElement> children, params string[] attributes) : base("div", children, attributes)
        {
        }

        public Div(IEnumerable<IElement> children, params IAttribute[] attributes) : base("div", children, attributes)
        {
        }
    }

    /// <summary>
    /// Self-closing img tag. Attribute strings are written as given, with no escaping.
    /// </summary>
    public sealed class Img : IElement
    {
        /// <summary>
        /// Every constructor ends at the string-array constructor, so this always holds an array of
        /// ready attribute strings.
        /// </summary>
        private readonly IEnumerable<string> _attributes;

        /// <summary>
        /// Passes no extra attributes, so the tag has src as its only attribute.
        /// </summary>
        public Img(Source source) : this(source, new List<IAttribute>().ToArray())
        {
        }

        /// <summary>
        /// The string is wrapped in a plain URL Source and written as the src value, HTML-encoded
        /// by Attribute.
        /// </summary>
        public Img(string source) : this(new Source(source), new List<IAttribute>().ToArray())
        {
        }

        /// <summary>
        /// src is added after the other attributes, so it comes last in the tag.
        /// </summary>
        public Img(Source source, params IAttribute[] attributes) : this(
            new List<IAttribute>(attributes.ToList()) {new Attribute("src", source.ToString())}.ToArray())
        {
        }

        /// <summary>
        /// ToString runs on each attribute here. For the Source constructors this means the URL is
        /// built, and any Uri error from Source is thrown, when the Img is constructed rather than
        /// when it is rendered.
        /// </summary>
        public Img(params IAttribute[] attributes) : this(attributes.Select(a => a.ToString()).ToArray())
        {
        }

        /// <summary>
        /// The array is stored as given, not copied, so changing the caller's array later changes
        /// the output.
        /// </summary>
        public Img(params string[] attributes)
        {
            this._attributes = attributes;
        }

        public string AsString(bool format = false)
        {
            if (this._attributes.Any())
            {
                var attributes = string.Join(" ", this._attributes);
                // Example: new Img("a.png") goes through Source and the src Attribute, and renders
                // <img src="a.png"/>.
                return $"<img {attributes}/>";
            }

            return $"<img/>";
        }
    }

    public class Span : ElementWrap
    {
        public Span(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        /// <summary>
        /// The text is wrapped in PlainText, so it is HTML-encoded.
        /// </summary>
        public Span(string text, params IAttribute[] attributes) : this(children: new List<IElement> {new PlainText(text)}, 
            attributes)
        {
        }

        public Span(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public Span(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public Span(IEnumerable<IElement> children, params string[] attributes) : base("span", children, attributes)
        {
        }

        public Span(IEnumerable<IElement> children, params IAttribute[] attributes) : base("span", children, attributes)
        {
        }
    }

    public sealed class P : ElementWrap
    {
        public P(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        /// <summary>
        /// Example: P("a&lt;b") with no attributes gives &lt;p&gt;a&amp;lt;b&lt;/p&gt;, because the
        /// text passes through PlainText.
        /// </summary>
        public P(string text, params IAttribute[] attributes) : this(children: new List<IElement> {new PlainText(text)},
            attributes)
        {
        }

        public P(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public P(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public P(IEnumerable<IElement> children, params string[] attributes) : base("p", children, attributes)
        {
        }

        public P(IEnumerable<IElement> children, params IAttribute[] attributes) : base("p", children, attributes)
        {
        }
    }

    public sealed class H3 : ElementWrap
    {
        public H3(IElement child) : this(children: new HtmlChildren {child}, new string[0])
        {
        }

        public H3(IElement child, params string[] attributes) : this(children: new HtmlChildren {child}, attributes)
        {
        }

        public H3(IElement child, params IAttribute[] attributes) : this(children: new HtmlChildren {child},
            attributes)
        {
        }

        public H3(IEnumerable<IElement> children, params string[] attributes) : base("h3", children, attributes)
        {
        }

        public H3(IEnumerable<IElement> children, params IAttribute[] attributes) : base("h3", children, attributes)
        {
        }
    }

    /// <summary>
    /// Anchor whose first attribute is always href. href goes through Attribute, so it is
    /// HTML-encoded.
    /// </summary>
    public sealed class A : ElementWrap
    {
        /// <summary>
        /// The URL is also used as the visible label, encoded as plain text.
        /// </summary>
        public A(string href) : this(href, href)
        {
        }

        /// <summary>
        /// Example: A("x?a=1&amp;b=2") ends here with the same string as both href and label. It
        /// renders &lt;a href="x?a=1&amp;amp;b=2"&gt;x?a=1&amp;amp;b=2&lt;/a&gt;, because both
        /// Attribute and PlainText encode &amp;.
        /// </summary>
        public A(string href, string label) : this(
            href,
            new PlainText(label))
        {
        }

        /// <summary>
        /// href is the only attribute on this path, and the children are copied into a new list.
        /// </summary>
        public A(string href, params IElement[] children) : base("a", new List<IElement>(children),
            new List<IAttribute> {new Attribute("href", href)})
        {
        }

        /// <summary>
        /// attributes is a plain array, not params, so a caller with no extra attributes passes an
        /// empty array. Prepend puts href before them.
        /// </summary>
        public A(string href,
            IElement child,
            IAttribute[] attributes) : base("a",
            new HtmlChildren {child},
            Prepend(new Attribute("href", href), attributes))
        {
        }

        /// <summary>
        /// Example: first href and rest [class] give [href, class]. A new list is returned and rest
        /// itself is not changed.
        /// </summary>
        private static List<IAttribute> Prepend(IAttribute first, IAttribute[] rest)
        {
            var output = new List<IAttribute> {first};
            output.AddRange(rest);
            return output;
        }
    }

    public class Br : IElement
    {
        private readonly IEnumerable<string> _attributes;

        /// <summary>
        /// Passes an empty attribute array, so the tag renders as &lt;br/&gt;.
        /// </summary>
        public Br() : this(new List<IAttribute>().ToArray())
        {
        }

        public Br(params IAttribute[] attributes) : this(attributes.Select(a => a.ToString()).ToArray())
        {
        }

        public Br(params string[] attributes)
        {
            this._attributes = attributes;
        }

        /// <summary>
        /// The default here is true, unlike IElement; it makes no difference because format is not
        /// used.
        /// </summary>
        public string AsString(bool format = true)
        {
            if (this._attributes.Any())
            {
                var attributes = string.Join(" ", this._attributes);
                return $"<br {attributes}/>";
            }

            return $"<br/>";
        }
    }

    /// <summary>
    /// Holds a deferred URL; the image URL is only built when ToString is called.
    /// </summary>
    public sealed class Source
    {
        /// <summary>
        /// Runs on every ToString call, so the URL is rebuilt each time it is read.
        /// </summary>
        private readonly Func<string> _func;

        /// <summary>
        /// The lambda captures url, so ToString returns that same string on every call.
        /// </summary>
        public Source(string url) : this(() => url)
        {
        }

        /// <summary>
        /// Uses ImageSize.Medium as the size.
        /// </summary>
        public Source(string baseUrl, long? fileId) : this(baseUrl, fileId, ImageSize.Medium)
        {
        }

        /// <summary>
        /// A null fileId gives an empty string. Otherwise baseUrl must be an absolute URI, or new
        /// Uri throws when the source is rendered, not when it is constructed.
        /// </summary>
        public Source(string baseUrl, long? fileId, ImageSize size) : this(() =>
            fileId == null ? string.Empty : ImageHelperSimple.GetImageUrl(new Uri(baseUrl).ToString(), fileId.Value, size)
        )
        {
        }

        /// <summary>
        /// Private, so a Source can only be made from a URL or from a base URL and a file id.
        /// </summary>
        private Source(Func<string> func)
        {
            this._func = func;
        }

        /// <summary>
        /// For a file id, each call creates a new Uri and calls ImageHelperSimple.GetImageUrl
        /// again.
        /// </summary>
        public override string ToString()
        {
            return this._func();
        }
    }

    #endregion
}
