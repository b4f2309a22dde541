// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core.Native, not served by any registry): building an object
// from a template, written from its caller (OMS.View.Core grid extensions).
using System.Windows;

namespace DevExpress.Xpf.Core.Native
{
    public static class TemplateHelper
    {
        /// <summary>A new instance of the template's content as T; null when there is no template or the content is not a T.</summary>
        public static T LoadFromTemplate<T>(this FrameworkTemplate template) where T : class
        {
            return template?.LoadContent() as T;
        }
    }
}
