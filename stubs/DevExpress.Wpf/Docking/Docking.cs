// Stand-in for DevExpress WPF docking (DevExpress.Xpf.Docking), written from the callers in this repository:
// a dock manager holding document panels in groups, with a controller that adds, activates and closes them.
// Each item is the logical child of its group and the root group the manager's, so panels take the manager's
// DataContext as the real ones do, drawn or not.
// It draws its layout (Themes/Generic.xaml): the manager its LayoutRoot, a layout group its items side by side,
// a document group a tab for each document panel (the Caption as header, the active item selected, a close
// button that closes through the DockController), a layout panel its content. Float groups are not drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Fill
    }

    public enum DockOperation
    {
        None,
        Dock,
        Float,
        Close,
        Move,
        Resize
    }
}

namespace DevExpress.Xpf.Docking
{
    public enum MDIState
    {
        Normal,
        Minimized,
        Maximized
    }

    public enum FloatState
    {
        Normal,
        Minimized,
        Maximized
    }

    /// <summary>An item of the dock layout.</summary>
    public abstract class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(Caption), typeof(object), typeof(BaseLayoutItem), new PropertyMetadata(null));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public object Description { get; set; }
        public object FooterDescription { get; set; }
        public bool AllowClose { get; set; } = true;
        public bool IsClosed { get; internal set; }
        public Size FloatSize { get; set; }
        public LayoutGroup Parent { get; internal set; }
    }

    public class LayoutPanel : BaseLayoutItem
    {
        public bool AllowSizing { get; set; } = true;
        public bool AllowMaximize { get; set; } = true;
        public bool AllowMinimize { get; set; } = true;
    }

    public class DocumentPanel : LayoutPanel
    {
        public MDIState MDIState { get; set; }
    }

    /// <summary>
    /// A group of layout items, drawn side by side. Its items are its logical children, so each takes the
    /// dock manager's DataContext whether it is drawn (its tab selected) or not.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        static LayoutGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutGroup), new FrameworkPropertyMetadata(typeof(LayoutGroup)));
        }

        public LayoutGroup()
        {
            Items.CollectionChanged += (_, e) =>
            {
                foreach (BaseLayoutItem item in e.OldItems ?? Array.Empty<BaseLayoutItem>()) RemoveLogicalChild(item);
                foreach (BaseLayoutItem item in e.NewItems ?? Array.Empty<BaseLayoutItem>()) AddLogicalChild(item);
            };
        }

        public ObservableCollection<BaseLayoutItem> Items { get; } = new();

        protected override IEnumerator LogicalChildren => Items.GetEnumerator();
    }

    /// <summary>A group of document panels, drawn as tabs; a pinned panel stays at the front.</summary>
    public class DocumentGroup : LayoutGroup
    {
        static DocumentGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DocumentGroup), new FrameworkPropertyMetadata(typeof(DocumentGroup)));
        }

        public static readonly DependencyProperty PinnedProperty = DependencyProperty.RegisterAttached(
            "Pinned", typeof(bool), typeof(DocumentGroup), new PropertyMetadata(false));

        public static bool GetPinned(DependencyObject target) => (bool)target.GetValue(PinnedProperty);

        public static void SetPinned(DependencyObject target, bool value) => target.SetValue(PinnedProperty, value);
    }

    public class FloatGroup : LayoutGroup
    {
        public FloatState FloatState { get; set; }
    }

    /// <summary>Panels closed by the controller; Dispose forgets them.</summary>
    public class ClosedPanelCollection : ObservableCollection<LayoutPanel>, IDisposable
    {
        public void Dispose() => Clear();
    }

    /// <summary>Adds, docks, activates and closes the items of one dock manager.</summary>
    public class DockController
    {
        private readonly DockLayoutManager _manager;

        internal DockController(DockLayoutManager manager)
        {
            _manager = manager;
        }

        public bool AddItem(BaseLayoutItem item, BaseLayoutItem target, DockType type) => Dock(item, target, type);

        public bool Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type)
        {
            if (item == null || target is not LayoutGroup group) return false;
            item.Parent?.Items.Remove(item);
            group.Items.Add(item);
            item.Parent = group;
            item.IsClosed = false;
            return true;
        }

        public void Activate(BaseLayoutItem item)
        {
            if (item != null && !item.IsClosed)
                _manager.ActiveDockItem = item;
        }

        /// <summary>Raises DockItemClosing; unless cancelled the item is removed and kept among ClosedPanels.</summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || item.IsClosed) return false;
            var args = new ItemCancelEventArgs(item);
            _manager.OnDockItemClosing(args);
            if (args.Cancel || item.IsClosed) return false;
            Remove(item);
            if (item is LayoutPanel panel) _manager.ClosedPanels.Add(panel);
            return true;
        }

        public bool RemovePanel(LayoutPanel panel)
        {
            if (panel == null) return false;
            Remove(panel);
            _manager.ClosedPanels.Remove(panel);
            return true;
        }

        private void Remove(BaseLayoutItem item)
        {
            item.Parent?.Items.Remove(item);
            item.Parent = null;
            item.IsClosed = true;
            if (ReferenceEquals(_manager.ActiveDockItem, item)) _manager.ActiveDockItem = null;
        }
    }

    /// <summary>Holds and draws the layout (LayoutRoot), the active item and the panels closed so far.</summary>
    public class DockLayoutManager : Control
    {
        /// <summary>Name of the button of a document tab that closes its panel (the button's Tag).</summary>
        public const string CloseButtonPartName = "PART_CloseButton";

        public static readonly DependencyProperty ActiveDockItemProperty = DependencyProperty.Register(
            nameof(ActiveDockItem), typeof(BaseLayoutItem), typeof(DockLayoutManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static DockLayoutManager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockLayoutManager), new FrameworkPropertyMetadata(typeof(DockLayoutManager)));
        }

        private LayoutGroup _layoutRoot;

        public DockLayoutManager()
        {
            DockController = new DockController(this);
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnCloseButtonClick));
            LayoutRoot = new LayoutGroup();
        }

        /// <summary>The root group, the manager's logical child (its items take the manager's DataContext).</summary>
        public LayoutGroup LayoutRoot
        {
            get => _layoutRoot;
            set
            {
                if (_layoutRoot != null) RemoveLogicalChild(_layoutRoot);
                _layoutRoot = value;
                if (value != null) AddLogicalChild(value);
            }
        }

        protected override IEnumerator LogicalChildren => new object[] { LayoutRoot }.Where(x => x != null).GetEnumerator();
        public DockController DockController { get; }

        /// <summary>The active item; the document group's selected tab.</summary>
        public BaseLayoutItem ActiveDockItem
        {
            get => (BaseLayoutItem)GetValue(ActiveDockItemProperty);
            set => SetValue(ActiveDockItemProperty, value);
        }

        public ClosedPanelCollection ClosedPanels { get; } = new();
        public ObservableCollection<FloatGroup> FloatGroups { get; } = new();

        public event EventHandler<ItemCancelEventArgs> DockItemClosing;
        public event EventHandler<DockOperationStartingEventArgs> DockOperationStarting;
        public event EventHandler<ItemCancelEventArgs> DockItemStartDocking;
        public event EventHandler<DockItemDockingEventArgs> DockItemEndDocking;

        /// <summary>Every item under the layout root and the float groups.</summary>
        public BaseLayoutItem[] GetItems()
        {
            var result = new List<BaseLayoutItem>();
            void Walk(LayoutGroup group)
            {
                foreach (var item in group.Items)
                {
                    result.Add(item);
                    if (item is LayoutGroup inner) Walk(inner);
                }
            }
            Walk(LayoutRoot);
            foreach (var floatGroup in FloatGroups) Walk(floatGroup);
            return result.ToArray();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement { Name: CloseButtonPartName, Tag: BaseLayoutItem item })
            {
                e.Handled = true;
                DockController.Close(item);
            }
        }

        protected internal virtual void OnDockItemClosing(ItemCancelEventArgs e) => DockItemClosing?.Invoke(this, e);
        protected internal virtual void OnDockOperationStarting(DockOperationStartingEventArgs e) => DockOperationStarting?.Invoke(this, e);
        protected internal virtual void OnDockItemStartDocking(ItemCancelEventArgs e) => DockItemStartDocking?.Invoke(this, e);
        protected internal virtual void OnDockItemEndDocking(DockItemDockingEventArgs e) => DockItemEndDocking?.Invoke(this, e);
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
        public bool Handled { get; set; }
    }

    public class ItemCancelEventArgs : ItemEventArgs
    {
        public ItemCancelEventArgs(BaseLayoutItem item) : base(item)
        {
        }

        public bool Cancel { get; set; }
    }

    public class DockOperationStartingEventArgs : ItemCancelEventArgs
    {
        public DockOperationStartingEventArgs(BaseLayoutItem item, DockOperation operation) : base(item)
        {
            DockOperation = operation;
        }

        public DockOperation DockOperation { get; }
    }

    public class DockItemDockingEventArgs : ItemCancelEventArgs
    {
        public DockItemDockingEventArgs(BaseLayoutItem item, BaseLayoutItem target, DockType dockType) : base(item)
        {
            DockTarget = target;
            DockType = dockType;
        }

        public BaseLayoutItem DockTarget { get; }
        public DockType DockType { get; }
    }
}
