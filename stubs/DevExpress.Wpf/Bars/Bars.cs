// Stand-in for DevExpress WPF bars (DevExpress.Xpf.Bars), written from the callers in this repository. A tool bar
// draws its items in a row that wraps, each a button showing the item's Content and running its Command with its
// CommandParameter; a click raises the item's ItemClick.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item) : base(BarItem.ItemClickEvent, item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>An item of a bar or menu; PerformClick raises ItemClick and runs Command.</summary>
    public abstract class BarItem : FrameworkContentElement, ICommandSource
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            nameof(Content), typeof(object), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register(
            nameof(Glyph), typeof(System.Windows.Media.ImageSource), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            nameof(IsVisible), typeof(bool), typeof(BarItem), new PropertyMetadata(true));

        public static readonly RoutedEvent ItemClickEvent = EventManager.RegisterRoutedEvent(
            nameof(ItemClick), RoutingStrategy.Bubble, typeof(ItemClickEventHandler), typeof(BarItem));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IInputElement CommandTarget => null;

        public System.Windows.Media.ImageSource Glyph
        {
            get => (System.Windows.Media.ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public event ItemClickEventHandler ItemClick
        {
            add => AddHandler(ItemClickEvent, value);
            remove => RemoveHandler(ItemClickEvent, value);
        }

        public void PerformClick()
        {
            RaiseEvent(new ItemClickEventArgs(this));
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// A check item is drawn as a plain Button in this stub, so a click never flips IsChecked,
    /// unlike DevExpress, where clicking a check item toggles its checked state.
    /// </summary>
    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            nameof(IsChecked), typeof(bool?), typeof(BarCheckItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
    }

    /// <summary>A tool bar holding bar items, each drawn as a button.</summary>
    [ContentProperty(nameof(Items))]
    public class ToolBarControl : ItemsControl
    {
        public ToolBarControl()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        protected override DependencyObject GetContainerForItemOverride() => new Button();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is not Button button || item is not BarItem barItem) return;
            button.SetBinding(ContentControl.ContentProperty, new Binding(nameof(BarItem.Content)) { Source = barItem });
            button.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(BarItem.Command)) { Source = barItem });
            button.SetBinding(ButtonBase.CommandParameterProperty, new Binding(nameof(BarItem.CommandParameter)) { Source = barItem });
            // Glyph is never bound here, so the button shows no image, unlike DevExpress, whose
            // bar buttons draw the item's Glyph next to its content.
            button.SetBinding(VisibilityProperty, new Binding(nameof(BarItem.IsVisible)) { Source = barItem, Converter = new BooleanToVisibilityConverter() });
        }

        /// <summary>A click on an item's button raises the item's ItemClick; the button runs the command.</summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button button && ItemContainerGenerator.ItemFromContainer(button) is BarItem item)
                item.RaiseEvent(new ItemClickEventArgs(item));
        }
    }
}
