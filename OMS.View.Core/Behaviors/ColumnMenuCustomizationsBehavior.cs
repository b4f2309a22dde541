/*
 * Adds column-header menu actions to a DevExpress TableView, taken from the children of the Panel
 * assigned to ColumnMenuItemsCollection. Each child is treated as a ContentControl whose Content
 * is an IBarManagerControllerAction. Items are added both when the behavior attaches and when the
 * property changes after attachment.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Behaviors
{
    public class ColumnMenuCustomizationsBehavior : Behavior<TableView>
    {
        /// <summary>
        /// The change callback acts only once AssociatedObject is set, so a value assigned before
        /// attachment is picked up by OnAttached instead.
        /// </summary>
        public static DependencyProperty ColumnMenuItemsCollectionProperty =
            DependencyProperty.Register("ColumnMenuItemsCollection", typeof(Panel),
                typeof(ColumnMenuCustomizationsBehavior), new PropertyMetadata(AddColumnMenuItemCollection));

        public Panel ColumnMenuItemsCollection
        {
            get => this.GetValue(ColumnMenuItemsCollectionProperty) as Panel;
            set => this.SetValue(ColumnMenuItemsCollectionProperty, value);
        }

        /// <summary>
        /// Adds the content of each ContentControl child of the assigned Panel, as OnAttached does.
        /// Items are appended and never removed, so setting the property again adds duplicates.
        /// </summary>
        private static void AddColumnMenuItemCollection(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var columnMenuCustomizationsBehavior = d as ColumnMenuCustomizationsBehavior;
            if (columnMenuCustomizationsBehavior != null && columnMenuCustomizationsBehavior.AssociatedObject != null)
            {
                if (e.NewValue != null)
                {
                    if (e.NewValue is Panel panel)
                        foreach (var i in panel.Children)
                        {
                            // Each child is cast directly to ContentControl, and its Content goes
                            // through an as cast, which yields null for content of any other type.
                            columnMenuCustomizationsBehavior.AssociatedObject.ColumnMenuCustomizations.Add(((ContentControl)i).Content as IBarManagerControllerAction);
                        }
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // This handles a Panel assigned before attachment, which the change callback skipped
            // because AssociatedObject was still null.
            if (ColumnMenuItemsCollection != null)
            {
                foreach (var i in ColumnMenuItemsCollection.Children)
                {
                    AssociatedObject.ColumnMenuCustomizations.Add(((ContentControl)i).Content as IBarManagerControllerAction);
                }
            }
        }
    }
}
