/*
 * A UserControl exposes a list of LabelDto as the Labels dependency property for its markup to
 * bind to. The code-behind only registers that property and loads the markup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Shared.Dictionaries.Label;

namespace OMS.Controls.LabelsControl
{
    public partial class LabelsControl : UserControl
    {
        /// <summary>
        /// The value is a plain List, so bindings are notified when the list is replaced, not when
        /// its items change.
        /// </summary>
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(nameof(Labels), typeof(List<LabelDto>), typeof(LabelsControl), new PropertyMetadata(null));

        public LabelsControl()
        {
            InitializeComponent();
        }

        public List<LabelDto> Labels
        {
            get => (List<LabelDto>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }
    }
}
