/*
 * Lets the user pick items through an AutoComplete and collects them as tags in the bound
 * SelectedItems list. A pick arrives through the private InternalSelectedItem property. Its change
 * callback creates the list if it is still null, clears the AutoComplete selection and appends the
 * item unless one with the same identifier is already listed. RemoveItemCommand takes items back
 * out, and AllowWrap switches the container to automatic height. The list is changed in place, so
 * the bound collection itself receives the adds and removes.
 */
using MireDex.Client.Commands;
using OMS.Shared.Common.Weak;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for TagControl.xaml
    /// </summary>
    public partial class TagControl : UserControl
    {
        /// <summary>
        /// Private property whose change callback turns each non-null value into a tag.
        /// </summary>
        private static readonly DependencyProperty InternalSelectedItemProperty =
            DependencyProperty.Register(nameof(InternalSelectedItem),
            typeof(object),
            typeof(TagControl),
            new UIPropertyMetadata(null, SelectedItemChanged));
        
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource),
            typeof(IList),
            typeof(TagControl),
            new UIPropertyMetadata(null));

        
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems),
            typeof(IList),
            typeof(TagControl),
            new UIPropertyMetadata(null));


        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register(nameof(SearchCommand),
            typeof(ICommand),
            typeof(TagControl),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty LabelTemplateProperty =
            DependencyProperty.Register(nameof(LabelTemplate),
            typeof(DataTemplate),
            typeof(TagControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ItemContainerDataTemplateProperty =
            DependencyProperty.Register(nameof(ItemContainerDataTemplate),
            typeof(DataTemplate),
            typeof(TagControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register(nameof(DisplayMemberPath),
            typeof(string),
            typeof(TagControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty WidthModeProperty =
            DependencyProperty.Register(nameof(WidthMode), typeof(AutoCompleteWidthMode),
            typeof(TagControl),
            new PropertyMetadata(AutoCompleteWidthMode.Default));

        /// <summary>
        /// Defaults to false; only a change to true has an effect, see SetWrap.
        /// </summary>
        public static readonly DependencyProperty AllowWrapProperty =
            DependencyProperty.Register(nameof(AllowWrap), typeof(bool),
            typeof(TagControl),
            new PropertyMetadata(false, AllowWrapChanged));

        private object InternalSelectedItem
        {
            get { return GetValue(InternalSelectedItemProperty); }
            set { SetValue(InternalSelectedItemProperty, value); }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set
            {
                SetValue(SelectedItemsProperty, value);
            }
        }

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set
            {
                SetValue(SearchCommandProperty, value);
            }
        }

        /// <summary>
        /// Data template for the "Label" part as a data template.
        /// </summary>
        public DataTemplate LabelTemplate
        {
            get { return (DataTemplate)GetValue(LabelTemplateProperty); }
            set { SetValue(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// Data template for the selected itemsdisplayed in the Label.
        /// </summary>
        public DataTemplate ItemContainerDataTemplate
        {
            get { return (DataTemplate)GetValue(ItemContainerDataTemplateProperty); }
            set { SetValue(ItemContainerDataTemplateProperty, value); }
        }

        /// <summary>
        /// Get or sets the DisplayMemberPath that is used to 
        /// format the name of the selected item.
        /// </summary>
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public AutoCompleteWidthMode WidthMode
        {
            get { return (AutoCompleteWidthMode)GetValue(WidthModeProperty); }
            set { SetValue(WidthModeProperty, value); }
        }

        public bool AllowWrap
        {
            get { return (bool)GetValue(AllowWrapProperty); }
            set { SetValue(AllowWrapProperty, value); }
        }
        /// <summary>
        /// A plain CLR property, so it can be set in XAML only as a literal, not bound. It names
        /// the property on the picked item that is compared to detect duplicates, and while it is
        /// empty no pick is ever added.
        /// </summary>
        public string IdentifierPath { get; set; }

        /// <summary>
        /// A new command is created on every read.
        /// </summary>
        public ICommand RemoveItemCommand => new DelegateCommand<object>(RemoveItem);

        public TagControl()
        {
            InitializeComponent();
        }

        private static void SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value, as when the selection is cleared, adds nothing.
            if (e.NewValue == null)
            {
                return;
            }

            if (d is TagControl tagControl)
            {
                // When no list is bound yet, one is created from the declared type of the source
                // property the binding points at, found by reflection on the binding's data item.
                // The whole path string is used as a single property name, so a dotted path finds
                // nothing. The created object must implement IList, or SelectedItems stays null
                // and the pick is dropped.
                if (tagControl.SelectedItems == null)
                {
                    var binding = tagControl.GetBindingExpression(SelectedItemsProperty);
                    if (binding != null)
                    {
                        var propertyInfo = binding.DataItem.GetType().GetProperty(binding.ParentBinding.Path.Path);
                        if (propertyInfo != null)
                        {
                            var type = propertyInfo.PropertyType;
                            tagControl.SelectedItems = Activator.CreateInstance(type) as IList;
                        }
                    }
                }

                if (tagControl.SelectedItems != null)
                {
                    // The AutoComplete selection is cleared before the duplicate check, so it is
                    // cleared even when the pick is then rejected.
                    tagControl.AutoComplete.SelectedItem = null;
                    // The identifier property is looked up on the picked item's runtime type and
                    // then read from every listed item too, so listed items must be instances of
                    // the type that declares it, or reflection throws.
                    var propertyInfo = string.IsNullOrEmpty(tagControl.IdentifierPath)
                        ? null
                        : e.NewValue.GetType().GetProperty(tagControl.IdentifierPath);

                    if (propertyInfo == null)
                    {
                        return;
                    }

                    // Duplicates are found by Equals on the identifier values. With IdentifierPath
                    // "Id" and listed Ids 5 and 7, a pick with Id 7 returns here, while a pick
                    // with Id 9 is appended. A listed item whose Id is null never counts as a
                    // match.
                    foreach (var item in tagControl.SelectedItems)
                    {
                        var itemId = propertyInfo.GetValue(item);
                        var idToAdd = propertyInfo.GetValue(e.NewValue);
                        if (itemId != null && itemId.Equals(idToAdd))
                        {
                            return;
                        }
                    }

                    tagControl.SelectedItems.Add(e.NewValue);
                }
            }
        }

        private static void AllowWrapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TagControl tagControl)
            {
                tagControl.SetWrap((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Removes only an item already in the list; a null list or an unknown item is ignored.
        /// </summary>
        private void RemoveItem(object item)
        {
            if (SelectedItems != null && SelectedItems.Contains(item))
            {
                SelectedItems.Remove(item);
            }
        }

        private void SetWrap(bool value)
        {
            // Only true acts: a NaN height lets the container grow to fit wrapped tags, while
            // setting false leaves the current height as it is.
            if (value)
            {
                Container.Height = double.NaN;
            }
        }
    }
}
