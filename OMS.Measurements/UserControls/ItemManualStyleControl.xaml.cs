/*
 * Declares a control whose inputs are all dependency properties, so a parent view can bind a
 * ManualStyleModel, a question text, a dictionary list with its selected item, two commands and a
 * new item name into it. The uppercase-only and dictionary-use flags default to false, and every
 * other property defaults to null. None of the registrations sets a change callback, and the
 * code-behind holds no logic beyond the constructor, so values pass through to whatever the markup
 * binds them to.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.SaleOrder.CreateRequirements;

namespace OMS.Measurements.UserControls
{
    /// <summary>
    /// Interaction logic for ItemManualStyleControl.xaml
    /// </summary>
    public partial class ItemManualStyleControl : UserControl
    {
        public ItemManualStyleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The CLR wrapper below only forwards to GetValue and SetValue; WPF bindings and styles
        /// set the value without calling it, so any reaction to a change would have to go in the
        /// metadata, which here has no callback.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(ManualStyleModel), typeof(ItemManualStyleControl), new PropertyMetadata(null));
        public ManualStyleModel Model
        {
            get { return (ManualStyleModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public static readonly DependencyProperty QuestionProperty =
            DependencyProperty.Register(nameof(Question), typeof(string), typeof(ItemManualStyleControl), new PropertyMetadata(null));
        public string Question
        {
            get { return (string)GetValue(QuestionProperty); }
            set { SetValue(QuestionProperty, value); }
        }

        /// <summary>
        /// A bool property needs a non-null default; false is what the getter returns while nothing
        /// is bound or set.
        /// </summary>
        public static readonly DependencyProperty UppercaseOnlyProperty =
            DependencyProperty.Register(nameof(UppercaseOnly), typeof(bool), typeof(ItemManualStyleControl), new PropertyMetadata(false));
        public bool UppercaseOnly
        {
            get { return (bool)GetValue(UppercaseOnlyProperty); }
            set { SetValue(UppercaseOnlyProperty, value); }
        }

        /// <summary>
        /// Holds a single CustomDictionaryItemDto; nothing in this class checks that it belongs to
        /// DictionaryItemSource, so the two are bound independently.
        /// </summary>
        public static readonly DependencyProperty SelectedDictionaryItemProperty =
            DependencyProperty.Register(nameof(SelectedDictionaryItem), typeof(CustomDictionaryItemDto), typeof(ItemManualStyleControl), new PropertyMetadata(null));
        public CustomDictionaryItemDto SelectedDictionaryItem
        {
            get { return (CustomDictionaryItemDto)GetValue(SelectedDictionaryItemProperty); }
            set { SetValue(SelectedDictionaryItemProperty, value); }
        }

        /// <summary>
        /// Typed as IList of CustomDictionaryItemDto, so a value of another type is rejected when
        /// it is set, and the getter's cast never sees a mismatched type.
        /// </summary>
        public static readonly DependencyProperty DictionaryItemSourceProperty =
            DependencyProperty.Register(nameof(DictionaryItemSource), typeof(IList<CustomDictionaryItemDto>), typeof(ItemManualStyleControl), new PropertyMetadata(null));
        public IList<CustomDictionaryItemDto> DictionaryItemSource
        {
            get { return (IList<CustomDictionaryItemDto>)GetValue(DictionaryItemSourceProperty); }
            set { SetValue(DictionaryItemSourceProperty, value); }
        }

        public static readonly DependencyProperty UseDictionaryProperty =
            DependencyProperty.Register(nameof(UseDictionary), typeof(bool), typeof(ItemManualStyleControl), new PropertyMetadata(false));
        public bool UseDictionary
        {
            get { return (bool)GetValue(UseDictionaryProperty); }
            set { SetValue(UseDictionaryProperty, value); }
        }

        /// <summary>
        /// Both command properties use UIPropertyMetadata rather than PropertyMetadata; with a null
        /// default and no callbacks they behave the same, and an unbound command stays null.
        /// </summary>
        public static readonly DependencyProperty AddNewCommandProperty =
            DependencyProperty.Register(nameof(AddNewCommand), typeof(ICommand), typeof(ItemManualStyleControl), new UIPropertyMetadata(null));
        public ICommand AddNewCommand
        {
            get { return (ICommand)GetValue(AddNewCommandProperty); }
            set { SetValue(AddNewCommandProperty, value); }
        }

        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register(nameof(SearchCommand), typeof(ICommand), typeof(ItemManualStyleControl), new UIPropertyMetadata(null));
        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public static readonly DependencyProperty NewItemNameProperty =
            DependencyProperty.Register(nameof(NewItemName), typeof(string), typeof(ItemManualStyleControl), new PropertyMetadata(null));
        public string NewItemName
        {
            get { return (string)GetValue(NewItemNameProperty); }
            set { SetValue(NewItemNameProperty, value); }
        }
    }
}
