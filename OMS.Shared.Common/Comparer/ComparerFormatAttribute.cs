/*
 * Attribute that marks a property for change messages and holds the format template and formatting
 * type. Setting TemplateCode replaces Template with the resource string found under that code.
 */
using OMS.Shared.Common.Resources;
using System;

namespace OMS.Shared.Common.Comparer
{
    public class ComparerFormatAttribute : Attribute
    {
        private string _templateCode;
        public ComparerFormatAttribute()
        {
        }

        public ComparerFormatAttribute(string template, ComparerFormattingType formattingType = ComparerFormattingType.NewValue)
        {
            Template = template;
            FormattingType = formattingType;
        }

        public string Template { get; set; }
        public string TemplateCode
        {
            get => _templateCode;
            set
            {
                _templateCode = value;
                // Named attribute properties are set after the constructor runs, so this
                // overwrites any template passed to the constructor.
                Template = Dictionary.ResourceManager.GetString(_templateCode);
            }
        }

        public ComparerFormattingType FormattingType { get; set; }
    }
}
