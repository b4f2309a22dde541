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
        public static DependencyProperty ColumnMenuItemsCollectionProperty =
            DependencyProperty.Register("ColumnMenuItemsCollection", typeof(Panel),
                typeof(ColumnMenuCustomizationsBehavior), new PropertyMetadata(AddColumnMenuItemCollection));

        public Panel ColumnMenuItemsCollection
        {
            get => this.GetValue(ColumnMenuItemsCollectionProperty) as Panel;
            set => this.SetValue(ColumnMenuItemsCollectionProperty, value);
        }

        /// <summary>
        /// Only an IBarManagerControllerAction array adds items here, but the property is declared
        /// as Panel, so this branch adds nothing when a Panel is assigned. Items are appended and
        /// never removed, so setting the property again adds duplicates.
        /// </summary>
        private static void AddColumnMenuItemCollection(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var columnMenuCustomizationsBehavior = d as ColumnMenuCustomizationsBehavior;
            if (columnMenuCustomizationsBehavior != null && columnMenuCustomizationsBehavior.AssociatedObject != null)
            {
                if (e.NewValue != null)
                {
                    if ((e.NewValue as IBarManagerControllerAction[])?.Length > 0)
                        foreach (var i in (e.NewValue as IBarManagerControllerAction[]).ToList())
                        {
                            columnMenuCustomizationsBehavior.AssociatedObject.ColumnMenuCustomizations.Add(i);
                        }
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (ColumnMenuItemsCollection != null)
            {
                // Each child must be a ContentControl, or the cast throws. A Content that is not
                // an IBarManagerControllerAction is added as null.
                foreach (var i in ColumnMenuItemsCollection.Children)
                {
                    AssociatedObject.ColumnMenuCustomizations.Add(((ContentControl)i).Content as IBarManagerControllerAction);
                }
            }
        }
    }
}
