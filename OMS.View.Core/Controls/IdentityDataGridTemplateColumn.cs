/*
 * A DataGrid column that builds each cell from a DataTemplate looked up by resource key, and can
 * bind the cell content to a path on the row item. The constructor turns off sorting, reordering
 * and resizing. The editing element is built the same way as the display element, so a cell shows
 * the same template whether or not it is being edited.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public class IdentityDataGridTemplateColumn : DataGridBoundColumn
    {
        #region Constructors

        public IdentityDataGridTemplateColumn(string templateName, string headerTemplateName)
        {
            // Only the template key is checked; a null or blank header template name is accepted.
            if (string.IsNullOrWhiteSpace(templateName))
            {
                throw new ArgumentNullException(nameof(templateName));
            }

            SortDirection = null;
            CanUserSort = false;
            CanUserReorder = false;
            CanUserResize = false;
            TemplateName = templateName;
            HeaderTemplateName = headerTemplateName;
        }

        #endregion

        #region Public Properties

        public long Id { get; set; }

        public string HeaderTemplateName { get; }

        public string TemplateName { get; }

        public string BindingPath { get; set; }

        public bool IsLastColumn { get; set; }

        #endregion

        #region Overrides of DataGridBoundColumn

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // FindResource searches from the cell up through the element tree and the application
            // resources, and throws if TemplateName is not found.
            var myDataTemplate = (DataTemplate)cell.FindResource(TemplateName);
            var contentControl = new ContentControl()
            {
                ContentTemplate = myDataTemplate,
                Focusable = false
            };

            // Without a BindingPath, no Content is set on the ContentControl.
            if (!string.IsNullOrWhiteSpace(BindingPath))
            {
                // The binding is sourced directly from the row item and is TwoWay, so edits made
                // inside the template write back to that item.
                var myBinding = new Binding(BindingPath)
                {
                    Source = dataItem,
                    Mode = BindingMode.TwoWay
                };

                contentControl.SetBinding(ContentControl.ContentProperty, myBinding);
            }

            return contentControl;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }

        #endregion
    }
}
