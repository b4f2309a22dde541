/*
 * A WPF control for one child window inside an MDI container. It shows arbitrary content under a
 * header with minimize, maximize and close buttons, and it can be moved and resized through named
 * Thumb parts of its template. Moves and resizes write the Position and Width/Height properties,
 * mirror the position into Canvas offsets, and ask the owning Container to recalculate its size.
 * WindowState changes go through RefreshSize, which saves and restores the Normal-state bounds and
 * switches visibility. Each child also owns a tab header control whose colors follow Focused.
 * Closing removes that header, unhooks handlers and clears Container, so Container must be set
 * before the child is loaded, activated or has its tab header built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MireDex.Client.Commands;
using OMS.View.Core.MDI.Controls;
using OMS.View.Core.MDI.Event;

namespace OMS.View.Core.MDI
{
    [System.Windows.Markup.ContentPropertyAttribute("Content")] //Set "Content" property as default Property for MdiChild
    public class MdiChild : Control
    {
        #region Constants

        internal const int MinimizedWidth = 200;
        internal const int MinimizedHeight = 29;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifiers for the properties below, all registered in the static constructor; only
        /// Focused, MinimizeBox, MaximizeBox, CloseBox, WindowState and Position have change
        /// callbacks, so changing the Can* flags after the template is applied updates neither
        /// visibility nor handlers.
        /// </summary>
        public static readonly DependencyProperty ContentProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty ShowIconProperty;
        public static readonly DependencyProperty CanMinimizeProperty;
        public static readonly DependencyProperty CanMaximizeProperty;
        public static readonly DependencyProperty CanCloseProperty;
        public static readonly DependencyProperty ShowWindowHeaderProperty;
        public static readonly DependencyProperty ResizableProperty;
        public static readonly DependencyProperty FocusedProperty;
        public static readonly DependencyProperty MinimizeBoxProperty;
        public static readonly DependencyProperty MaximizeBoxProperty;
        public static readonly DependencyProperty CloseBoxProperty;
        public static readonly DependencyProperty WindowStateProperty;
        /// <summary>
        /// Defaults to (-1, -1); its callback copies the point into Canvas.Top/Left, clamping
        /// negative coordinates to 0.
        /// </summary>
        public static readonly DependencyProperty PositionProperty;

        #endregion

        #region Routed Events

        /// <summary>
        /// Raise when user doing a "closing" action but before MDI Child fully closed
        /// </summary>
        public static readonly RoutedEvent ClosingEvent; //Closing event that can be cancelled

        /// <summary>
        /// Raise when user close a MDI Child and the MDI Child fully closed
        /// </summary>
        public static readonly RoutedEvent ClosedEvent;

        #endregion

        #region Private Variables
        
        /// <summary>
        /// Template parts looked up by name in OnApplyTemplate; each stays null when the template
        /// lacks that part, and every use checks for null first.
        /// </summary>
        private Button _minimizeButton;
        private Button _maximizeButton;
        private Button _closeButton;
        /// <summary>
        /// Title-bar thumb used to move the window; double-clicking it maximizes or restores when
        /// CanMaximize was true at template time.
        /// </summary>
        private Thumb _dragThumb;
        /// <summary>
        /// Bounds of the window in Normal state. They are captured on Loaded in Normal state or
        /// when leaving Normal for Minimized/Maximized, and written back when the state returns to
        /// Normal.
        /// </summary>
        private Rect _originalDimension;

        #endregion

        #region Public Events & Properties

        /// <summary>
        /// Raised on every SizeChanged, and by RefreshSize after a state change to Normal or
        /// Maximized; minimizing alone does not raise it here.
        /// </summary>
        public event EventHandler UiSettingsChanged;
        
        
        //Content
        public UIElement Content
        {
            get => (UIElement) GetValue(ContentProperty);
            set => SetValue( ContentProperty, value);
        }

        //Title
        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        //Icon
        public ImageSource Icon
        {
            get => (ImageSource) GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        //Show Icon
        public bool ShowIcon
        {
            get => (bool) GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }

        //Resizable
        public bool Resizable
        {
            get => (bool) GetValue(ResizableProperty);
            set => SetValue(ResizableProperty, value);
        }

        //Can Minimize
        public bool CanMinimize
        {
            get => (bool) GetValue(CanMinimizeProperty);
            set => SetValue(CanMinimizeProperty, value);
        }

        //Can Maximize
        public bool CanMaximize
        {
            get => (bool) GetValue(CanMaximizeProperty);
            set => SetValue(CanMaximizeProperty, value);
        }

        //Can Close
        public bool CanClose
        {
            get => (bool) GetValue(CanCloseProperty);
            set => SetValue(CanCloseProperty, value);
        }

        //Show Header
        public bool ShowWindowHeader
        {
            get => (bool) GetValue(ShowWindowHeaderProperty);
            set => SetValue(ShowWindowHeaderProperty, value);
        }

        //Focused
        public bool Focused
        {
            // Setting true restyles the tab header, schedules keyboard focus into Content and
            // raises GotFocus; setting false raises LostFocus. The callback calls SetFocusedStyle,
            // so CurrentHeaderTabControl must exist before this changes.
            get => (bool) GetValue(FocusedProperty);
            set => SetValue(FocusedProperty, value);
        }

        //Minimize Button
        public bool MinimizeBox
        {
            // Controls whether the minimize button is enabled; it changes visibility only in the
            // cases handled by MinimizeBoxValueChanged.
            get => (bool) GetValue(MinimizeBoxProperty);
            set => SetValue(MinimizeBoxProperty, value);
        }

        //Maximize Button
        public bool MaximizeBox
        {
            get => (bool) GetValue(MaximizeBoxProperty);
            set => SetValue(MaximizeBoxProperty, value);
        }

        //Close Button
        public bool CloseBox
        {
            get => (bool) GetValue(CloseBoxProperty);
            set => SetValue(CloseBoxProperty, value);
        }

        //Window State
        public WindowState WindowState
        {
            // Every change runs WindowStateValueChanged, which records the old value and resizes
            // the window through RefreshSize when a Container is set.
            get => (WindowState) GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }
        
        /// <summary>
        /// Top-left corner of the window inside the container; moving and left/top resizing keep it
        /// at 0 or above.
        /// </summary>
        public Point Position
        {
            get => (Point) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
        
        /// <summary>
        /// Resizing Min Width
        /// </summary>
        public Int32 DefaultMinWidth { get; set; }

        /// <summary>
        /// Resizing Min Height
        /// </summary>
        public Int32 DefaultMinHeight { get; set; }

        /// <summary>
        /// Created by InitHeaderTabControl and set back to null by CleanLinkedReferences;
        /// SetFocusedStyle and DeAttachEvents dereference it.
        /// </summary>
        public OMS.View.Core.MDI.Controls.MdiChildTabHeaderControl CurrentHeaderTabControl { get; set; }
        #endregion

        #region Routed Events Controls

        // Provide CLR accessors for the event 
        public event RoutedEventHandler Closing
        {
            // The close button raises Closing and stops when a handler sets Cancel on the
            // ClosingEventArgs; Close and CloseTab do not raise it.
            add => AddHandler(ClosingEvent, value);
            remove => RemoveHandler(ClosingEvent, value);
        }

        /// <summary>
        /// This control raises Closed only from the close button, and only when Content provides no
        /// close command.
        /// </summary>
        public event RoutedEventHandler Closed
        {
            add => AddHandler(ClosedEvent, value);
            remove => RemoveHandler(ClosedEvent, value);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Old value of the last WindowState change. Activate uses it to restore a minimized
        /// window, and RefreshSize uses it to decide whether the current bounds are Normal bounds
        /// worth saving.
        /// </summary>
        private WindowState PreviousWindowState { get; set; }
        /// <summary>
        /// Records the state the window was in just before it was maximized.
        /// </summary>
        private WindowState NonMaximizedState { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Owning container. While it is null, Loaded, WindowState changes and Focus() do nothing,
        /// but the resize, drag, activation and close paths dereference it.
        /// </summary>
        public MdiContainer Container { get; set; }
        #endregion

        #region Constructor

        //Static Constructor Override
        static MdiChild()
        {
            #region Set Dependency Properties

            // Window options default to true, Focused to false and WindowState to Normal. Because
            // WPF calls a change callback only when the value really changes, a Focused value that
            // stays false never restyles the header.
            ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(MdiChild));
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(MdiChild));
            IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(MdiChild));
            ShowIconProperty = DependencyProperty.Register("ShowIcon", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true));
            CanMinimizeProperty = DependencyProperty.Register("CanMinimize", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true));
            CanMaximizeProperty = DependencyProperty.Register("CanMaximize", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true));
            CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true));
            ShowWindowHeaderProperty = DependencyProperty.Register("ShowWindowHeader", typeof(bool), typeof(MdiChild),
                new UIPropertyMetadata(true));
            ResizableProperty = DependencyProperty.Register("Resizable", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true));
            FocusedProperty = DependencyProperty.Register("Focused", typeof(bool), typeof(MdiChild),
                new UIPropertyMetadata(false, FocusedValueChanged));
            MinimizeBoxProperty = DependencyProperty.Register("MinimizeBox", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true, MinimizeBoxValueChanged));
            MaximizeBoxProperty = DependencyProperty.Register("MaximizeBox", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true, MaximizeBoxValueChanged));
            CloseBoxProperty = DependencyProperty.Register("CloseBox", typeof(bool), typeof(MdiChild), new UIPropertyMetadata(true, CloseBoxValueChanged));
            WindowStateProperty = DependencyProperty.Register("WindowState", typeof(WindowState), typeof(MdiChild), new UIPropertyMetadata(WindowState.Normal, WindowStateValueChanged));
            PositionProperty = DependencyProperty.Register("Position", typeof(Point), typeof(MdiChild), new UIPropertyMetadata(new Point(-1, -1), PositionValueChanged));

            #endregion

            #region Routed Events Register

            // Both events bubble, so an ancestor such as the container can handle them for all of
            // its children.
            ClosingEvent = EventManager.RegisterRoutedEvent("Closing", RoutingStrategy.Bubble, typeof(ClosingEventArgs), typeof(MdiChild));
            ClosedEvent = EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(RoutedEventArgs), typeof(MdiChild));

            #endregion

            // Makes WPF look up the default style, and with it the control template that
            // OnApplyTemplate searches, under the MdiChild type key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MdiChild), new FrameworkPropertyMetadata(typeof(MdiChild)));
        }

        #endregion

        #region Control Methods

        /// <summary>
        /// Focus is tracked by the Focused property instead of WPF focus. GotFocus, whether raised
        /// by FocusedValueChanged or bubbling up from focused content, calls Focus(), which
        /// activates the child in its container.
        /// </summary>
        public MdiChild()
        {
            // The frame itself never takes keyboard focus; FocusedValueChanged moves keyboard
            // focus to Content instead.
            Focusable = IsTabStop = false;
            this.Loaded += MdiChild_Loaded;
            this.GotFocus += MdiChild_GotFocus;
            this.SizeChanged += MdiChild_SizeChanged;
        }

        /// <summary>
        /// Applies the current state once the child is in the visual tree. In Normal state,
        /// needUpdateUiSettings=false makes RefreshSize record the current bounds instead of
        /// restoring old ones. WPF can raise Loaded again when the element is re-added, and each
        /// time the bounds are recaptured.
        /// </summary>
        private void MdiChild_Loaded(object sender, RoutedEventArgs e)
        {
            if (Container == null)
            {
                return;
            }

            RefreshSize(WindowState, false);
        }

        /// <summary>
        /// Any GotFocus reaching this child, including one bubbling from its content, runs the
        /// public Focus(), which calls Activate when a container is set.
        /// </summary>
        private void MdiChild_GotFocus(object sender, RoutedEventArgs e)
        {
            Focus();
        }

        
        /// <summary>
        /// Wires the template parts. A button for a disallowed action is collapsed and gets no
        /// Click handler, so it can do nothing even if it is shown later.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _minimizeButton = (Button)Template.FindName("MinimizeButton", this);
            _maximizeButton = (Button)Template.FindName("MaximizeButton", this);
            _closeButton = (Button)Template.FindName("CloseButton", this);

            if (_minimizeButton != null)
            {
                _minimizeButton.Visibility = CanMinimize ? Visibility.Visible : Visibility.Collapsed;
                if (CanMinimize)
                {
                    _minimizeButton.Click += MinimizeButton_Click;
                }
            }

            if (_maximizeButton != null)
            {
                _maximizeButton.Visibility = CanMaximize ? Visibility.Visible : Visibility.Collapsed;
                if (CanMaximize)
                {
                    _maximizeButton.Click += MaximizeButton_Click;
                }
            }

            if (_closeButton != null)
            {
                _closeButton.Visibility = CanClose ? Visibility.Visible : Visibility.Collapsed;
                if (CanClose)
                {
                    _closeButton.Click += CloseButton_Click;
                }
            }

            _dragThumb = (Thumb)Template.FindName("DragThumb", this);
            if (_dragThumb != null)
            {
                _dragThumb.DragStarted += Thumb_DragStarted;
                _dragThumb.DragDelta += DragThumb_DragDelta;
                // Double-click maximize is wired only when maximizing is allowed at template time.
                if (CanMaximize)
                {
                    _dragThumb.MouseDoubleClick += DragThumb_MouseDoubleClick;
                }
            }
            
            //Left Thumb
            Thumb thumbLeft = (Thumb)Template.FindName("ResizeLeft", this);

            //Top-Left Thumb
            Thumb thumbTopLeft = (Thumb)Template.FindName("ResizeTopLeft", this);

            //Top Thumb
            Thumb thumbTop = (Thumb)Template.FindName("ResizeTop", this);

            //Top-Right Thumb
            Thumb thumbTopRight = (Thumb)Template.FindName("ResizeTopRight", this);

            //Right Thumb
            Thumb thumbRight = (Thumb)Template.FindName("ResizeRight", this);

            //Right-Bottom Thumb
            Thumb thumbBottomRight = (Thumb)Template.FindName("ResizeBottomRight", this);

            //Bottom Thumb
            Thumb thumbBottom = (Thumb)Template.FindName("ResizeBottom", this);

            //Bottom-Left
            Thumb thumbBottomLeft = (Thumb)Template.FindName("ResizeBottomLeft", this);

            if (thumbLeft != null)
            {
                thumbLeft.DragStarted += Thumb_DragStarted;
                thumbLeft.DragDelta += ResizeLeft_DragDelta;
            }

            if (thumbTop != null)
            {
                thumbTop.DragStarted += Thumb_DragStarted;
                thumbTop.DragDelta += ResizeTop_DragDelta;
            }

            if (thumbRight != null)
            {
                thumbRight.DragStarted += Thumb_DragStarted;
                thumbRight.DragDelta += ResizeRight_DragDelta;
            }

            if (thumbBottom != null)
            {
                thumbBottom.DragStarted += Thumb_DragStarted;
                thumbBottom.DragDelta += ResizeBottom_DragDelta;
            }

            if (thumbTopLeft != null)
            {
                thumbTopLeft.DragStarted += Thumb_DragStarted;
                // Corner handles reuse the edge handlers with a null sender, which makes them skip
                // their own InvalidateSize, so the container is invalidated once per drag step.
                // Each edge checks its minimum on its own, so at minimum width a corner drag still
                // resizes vertically.
                thumbTopLeft.DragDelta += (sender, e) =>
                {
                    ResizeTop_DragDelta(null, e);
                    ResizeLeft_DragDelta(null, e);
                    Container.InvalidateSize();
                };
            }

            if (thumbTopRight != null)
            {
                thumbTopRight.DragStarted += Thumb_DragStarted;
                thumbTopRight.DragDelta += (sender, e) =>
                {
                    ResizeTop_DragDelta(null, e);
                    ResizeRight_DragDelta(null, e);
                    Container.InvalidateSize();
                };
            }

            if (thumbBottomRight != null)
            {
                thumbBottomRight.DragStarted += Thumb_DragStarted;
                thumbBottomRight.DragDelta += (sender, e) =>
                {
                    ResizeBottom_DragDelta(null, e);
                    ResizeRight_DragDelta(null, e);
                    Container.InvalidateSize();
                };
            }

            if (thumbBottomLeft != null)
            {
                thumbBottomLeft.DragStarted += Thumb_DragStarted;
                thumbBottomLeft.DragDelta += (sender, e) =>
                {
                    ResizeBottom_DragDelta(null, e);
                    ResizeLeft_DragDelta(null, e);
                    Container.InvalidateSize();
                };
            }

            // Replays the box callbacks now that the buttons exist, because callbacks that ran
            // before the template was applied found null buttons. The old value is given as true
            // and the current value as new. Minimize and maximize are replayed only when allowed,
            // so a button collapsed above is not shown again. Close is replayed in every case, and
            // CloseBoxValueChanged shows the button only when CanClose is true.
            if (CanMinimize)
            {
                MinimizeBoxValueChanged(this, new DependencyPropertyChangedEventArgs(MinimizeBoxProperty, true, MinimizeBox));
            }

            if (CanMaximize)
            {
                MaximizeBoxValueChanged(this, new DependencyPropertyChangedEventArgs(MaximizeBoxProperty, true, MaximizeBox));
            }

            CloseBoxValueChanged(this, new DependencyPropertyChangedEventArgs(CloseBoxProperty, true, CloseBox));
        }

        /// <summary>
        /// A click anywhere in the window, not only on the header, marks it focused, which restyles
        /// the tab header and moves keyboard focus to the content.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            Focused = true;
        }

        #endregion

        #region Event Handlers

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between Minimized and Normal; from Maximized it minimizes, and RefreshSize
            // keeps the pre-maximize bounds because the previous state is not Normal.
            WindowState = WindowState == WindowState.Minimized ? WindowState.Normal : WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between Maximized and Normal; from Minimized it maximizes directly.
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        /// <summary>
        /// Raises the cancellable Closing event first. If Content implements IBaseChildControl and
        /// has a close command, that command must be an
        /// AsyncDelegateCommand&lt;IBaseChildControl&gt; (otherwise an exception is thrown), and it
        /// is awaited with the content as its parameter. Closed is not raised on that path. Without
        /// such a command Closed is raised. Neither path calls Close or CloseTab here.
        /// </summary>
        private async void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var closingArg = new ClosingEventArgs(ClosingEvent);
            this.RaiseEvent(closingArg);

            if (closingArg.Cancel)
            {
                return;
            }

            if (Content is IBaseChildControl baseChildControl && baseChildControl.CloseWindowCommand is not null)
            {
                if (baseChildControl.CloseWindowCommand
                    is not AsyncDelegateCommand<IBaseChildControl> closeWindowCommand)
                {
                    throw new Exception("Command must be async AsyncDelegateCommand");
                }

                await closeWindowCommand.ExecuteAsync(baseChildControl);
            }
            else
            {
                this.RaiseEvent(new RoutedEventArgs(ClosedEvent));
            }
        }

        /// <summary>
        /// Pressing the title bar or any resize handle focuses the window before it moves.
        /// </summary>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (Focused == false)
            {
                Focused = true;
            }
        }

        /// <summary>
        /// Dragging the left edge moves the left side while the right side stays put. Example:
        /// Width 400, X 50, change -80 gives 50-80=-30 &lt; 0, so the change is clamped to -50,
        /// Width becomes 450 and X becomes 0, and the right edge stays at 450. A step that would go
        /// below MinWidth is dropped whole, not clamped.
        /// </summary>
        private void ResizeLeft_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Width - e.HorizontalChange < MinWidth)
            {
                return;
            }

            var horizontalChange = e.HorizontalChange;
            if (Position.X + horizontalChange < 0)
            {
                horizontalChange = 0 - Position.X;            
            }
            
            Width -= horizontalChange;
            Position = new Point(Position.X + horizontalChange, Position.Y);
            
            // A null sender means a corner handler is calling, and that handler invalidates the
            // container itself.
            if (sender != null)
            {
                Container.InvalidateSize();
            }
        }
        
        /// <summary>
        /// Vertical version of the left-edge logic. Example: Height 300, Y 20, change -50 clamps to
        /// -20, giving Height 320 and Y 0. A step that would shrink the window below MinHeight is
        /// ignored.
        /// </summary>
        private void ResizeTop_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Height - e.VerticalChange < MinHeight)
            {
                return;
            }
            
            var verticalChange = e.VerticalChange;
            if (Position.Y + verticalChange < 0)
            {
                verticalChange = 0 - Position.Y;  
            }
            
            Height -= verticalChange;
            Position = new Point(Position.X, Position.Y + verticalChange);
            
            if (sender != null)
            {
                Container.InvalidateSize();
            }
        }
        
        /// <summary>
        /// Grows or shrinks only the width; position is unchanged. Example: Width 300, MinWidth
        /// 200, change -120 gives 180, which is below 200, so the whole step is dropped and Width
        /// stays 300.
        /// </summary>
        private void ResizeRight_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Width + e.HorizontalChange < MinWidth)
            {
                return;
            }

            Width += e.HorizontalChange;
            if (sender != null)
            {
                Container.InvalidateSize();
            }
        }

        /// <summary>
        /// Changes only the height, ignoring any step that would go below MinHeight; there is no
        /// upper bound.
        /// </summary>
        private void ResizeBottom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Height + e.VerticalChange < MinHeight)
            {
                return;
            }

            Height += e.VerticalChange;
            if (sender != null)
            {
                Container.InvalidateSize();
            }
        }

        /// <summary>
        /// Any size change, whether from a user resize, a state change or layout, is reported
        /// through UiSettingsChanged.
        /// </summary>
        private void MdiChild_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnUiSettingsChanged();
        }

        /// <summary>
        /// Moves the whole window by the drag delta, clamping only the left and top sides at 0.
        /// Example: X 10 with change -25 becomes 0. Maximized windows cannot be dragged.
        /// </summary>
        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                return;
            }

            var x = Position.X + e.HorizontalChange;
            var y = Position.Y + e.VerticalChange;
            
            if (x < 0)
            {
                x = 0;
            }
            
            if (y < 0)
            {
                y = 0;
            }
            
            Position = new Point(x, y);
            Container.InvalidateSize();
        }

        #endregion

        #region Property Changed Callbacks

        /// <summary>
        /// Writes the position into the Canvas attached properties, which a Canvas parent uses for
        /// layout. Negative values such as the default (-1, -1) are placed at 0, while Position
        /// itself keeps the negative value.
        /// </summary>
        private static void PositionValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            //if the new value is equal to the old value, then don't process (data may mismatch)
            if ((Point)e.NewValue == (Point)e.OldValue)
            {
                return;
            }
            
            var instance = (MdiChild) sender;
            var point = (Point) e.NewValue;
            Canvas.SetTop(instance, point.Y < 0 ? 0 : point.Y);
            Canvas.SetLeft(instance, point.X < 0 ? 0 : point.X);
        }

        /// <summary>
        /// Updates the header style first. On true it defers Keyboard.Focus(Content) to Background
        /// priority and raises GotFocus on this control, which leads to MdiChild_GotFocus and
        /// Activate. On false it raises LostFocus. Both events are raised by hand because the
        /// control itself is not focusable.
        /// </summary>
        private static void FocusedValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            //If the new value is equal to the old value, then don't process (data may mismatch)
            if ((bool)e.NewValue == (bool)e.OldValue)
            {
                return;
            }

            var instance = (MdiChild)sender;
            instance.SetFocusedStyle((bool)e.NewValue);

            if ((bool)e.NewValue)
            {
                //Delayed Async Focus, to make sure our child control's events are executed first
                instance.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<IInputElement, IInputElement>(Keyboard.Focus), instance.Content);

                //GotFocus event simulation
                instance.RaiseEvent(new RoutedEventArgs(GotFocusEvent, instance));
            }
            else
            {
                //LostFocus event simulation
                instance.RaiseEvent(new RoutedEventArgs(LostFocusEvent, instance));
            }
        }

        /// <summary>
        /// Brushes come from resources found by key through FindResource, which throws when a key
        /// is missing. In the inactive state the close button uses the same brush as the title
        /// text.
        /// </summary>
        protected void SetFocusedStyle(bool isFocused)
        {
            if (isFocused)
            {
                CurrentHeaderTabControl.Background = (Brush) FindResource("ThemeMdiTabActiveBackground");
                CurrentHeaderTabControl.TitleControl.Foreground = (Brush) this.FindResource("ThemeMdiTabActiveForeground");
                CurrentHeaderTabControl.CloseTabButton.Foreground = (Brush) this.FindResource("ThemeMdiTabCloseBtnActiveForeground");
            }
            else
            {
                CurrentHeaderTabControl.Background = (Brush) FindResource("ThemeMdiTabNotActiveBackground");
                CurrentHeaderTabControl.TitleControl.Foreground = (Brush) this.FindResource("ThemeMdiTabNotActiveForeground");
                CurrentHeaderTabControl.CloseTabButton.Foreground = (Brush) this.FindResource("ThemeMdiTabNotActiveForeground");
            }
        }

        /// <summary>
        /// MinimizeBox toggles IsEnabled of the minimize button. Visibility is recomputed from the
        /// Can flags only when the maximize button is hidden (on true) or disabled (on false).
        /// Example: MaximizeBox true, MinimizeBox set false: the maximize button is enabled, so
        /// only the minimize button is disabled and nothing is hidden.
        /// </summary>
        private static void MinimizeBoxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var instance = (MdiChild)sender;

            if ((bool)e.NewValue)
            {
                //If opposite button visible, then make this visible (when this button visible, means another hidden)
                //This to make sure if user disable both, but user set this to true (maximize enabled), then the minimize button becomes visible too
                var isOpppositeButtonVisible = true;
                if (instance._maximizeButton != null)
                {
                    isOpppositeButtonVisible = instance._maximizeButton.Visibility == Visibility.Visible;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.IsEnabled = true;
                }

                if (isOpppositeButtonVisible)
                {
                    return;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.Visibility = instance.CanMinimize ? Visibility.Visible : Visibility.Collapsed;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.Visibility = instance.CanMaximize ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                //If opposite button is enabled, then only disable this one
                var isOpppositeButtonEnabled = true;
                if (instance._maximizeButton != null)
                {
                    isOpppositeButtonEnabled = instance._maximizeButton.IsEnabled;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.IsEnabled = false;
                }

                if (isOpppositeButtonEnabled)
                {
                    return;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.Visibility = instance.CanMinimize ? Visibility.Visible : Visibility.Collapsed;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.Visibility = instance.CanMaximize ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// MaximizeBox toggles IsEnabled of the maximize button. On true, if the minimize button is
        /// hidden, both buttons are made visible. On false, if the minimize button is also
        /// disabled, both are collapsed. Example: MinimizeBox false, then MaximizeBox false: both
        /// buttons become collapsed.
        /// </summary>
        private static void MaximizeBoxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var instance = (MdiChild)sender;

            if ((bool)e.NewValue)
            {
                //If opposite button visible, then make this visible (when this button visible, means another hidden)
                //This to make sure if user disable both, but user set this to true (minimize enabled), then the maximize button becomes visible too
                var isOpppositeButtonVisible = true;
                if (instance._minimizeButton != null)
                {
                    isOpppositeButtonVisible = instance._minimizeButton.Visibility == Visibility.Visible;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.IsEnabled = true;
                }

                if (isOpppositeButtonVisible)
                {
                    return;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.Visibility = Visibility.Visible;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                //If opposite button is enabled, then only disable this one, otherwise hide both
                var isOpppositeButtonEnabled = true;
                if (instance._minimizeButton != null)
                {
                    isOpppositeButtonEnabled = instance._minimizeButton.IsEnabled;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.IsEnabled = false;
                }

                if (isOpppositeButtonEnabled)
                {
                    return;
                }

                if (instance._minimizeButton != null)
                {
                    instance._minimizeButton.Visibility = Visibility.Collapsed;
                }

                if (instance._maximizeButton != null)
                {
                    instance._maximizeButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// CloseBox changes only visibility, never IsEnabled, and the button is shown again only
        /// while CanClose is true.
        /// </summary>
        private static void CloseBoxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var instance = (MdiChild)sender;

            if ((bool)e.NewValue)
            {
                if (instance._closeButton != null && instance._closeButton.Visibility != Visibility.Visible && instance.CanClose)
                {
                    instance._closeButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (instance._closeButton != null && instance._closeButton.Visibility == Visibility.Visible)
                {
                    instance._closeButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// PreviousWindowState is recorded even when no container is set yet, so a later Activate
        /// or RefreshSize sees the last transition. Only a move to Maximized from a state other
        /// than Minimized hides the sibling windows here; after a restore from Minimized, Activate
        /// handles the Maximized case.
        /// </summary>
        private static void WindowStateValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var instance = (MdiChild)sender;
            instance.PreviousWindowState = (WindowState)e.OldValue;
            var newState = (WindowState) e.NewValue;
            
            if (instance.Container == null || instance.PreviousWindowState == newState)
            {
                return;
            }

            instance.RefreshSize(newState, true);

             if (newState == WindowState.Maximized && instance.PreviousWindowState != WindowState.Minimized)
             {
                 instance.Container.HideAllExcept(instance);
             }

        }
        /// <summary>
        /// Applies a window state to this child's size and visibility, and always invalidates the
        /// container at the end. needUpdateUiSettings is true when the state has just changed and
        /// false on Loaded. Container must be set, and its Content must be a Grid whose second
        /// child is the ScrollViewer; otherwise the casts throw.
        /// </summary>
        public void RefreshSize(WindowState windowState, bool needUpdateUiSettings)
        {
            var currentMdiChild = this;
            var mdiContainer = currentMdiChild.Container;

            switch (windowState)
            {
                case WindowState.Normal:

                    // After a state change the saved Normal bounds are restored. On Loaded the
                    // current Position, Width and Height become the saved bounds instead. Example:
                    // Normal→Maximized→Minimized→Normal restores the bounds saved before
                    // maximizing, because neither later change started from Normal.
                    if (needUpdateUiSettings)
                    {
                        currentMdiChild.Position = new Point(_originalDimension.X, _originalDimension.Y);
                        currentMdiChild.Width = _originalDimension.Width;
                        currentMdiChild.Height = _originalDimension.Height;
                    }
                    else
                    {
                        _originalDimension.X = currentMdiChild.Position.X;
                        _originalDimension.Y = currentMdiChild.Position.Y;
                        _originalDimension.Width = currentMdiChild.Width;
                        _originalDimension.Height = currentMdiChild.Height;
                    }

                    currentMdiChild.Visibility = Visibility.Visible;


                    var viewer = (ScrollViewer)((Grid)mdiContainer.Content).Children[1];
                    if (viewer != null)
                    {
                        viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }

                    break;
                case WindowState.Minimized:
                    // Bounds are saved only when leaving Normal, so minimizing a maximized window
                    // keeps the pre-maximize bounds. ActualWidth/ActualHeight store the laid-out
                    // size even when Width or Height was never set.
                    if (currentMdiChild.PreviousWindowState == WindowState.Normal)
                    {
                        _originalDimension = new Rect(currentMdiChild.Position.X, currentMdiChild.Position.Y,
                            currentMdiChild.ActualWidth, currentMdiChild.ActualHeight);
                    }

                    // A minimized window is collapsed, so it has no visible frame and remains
                    // reachable only through its tab header.
                    currentMdiChild.Visibility = Visibility.Collapsed;
                    currentMdiChild.Focused = false;
                    break;
                case WindowState.Maximized:
                    if (currentMdiChild.PreviousWindowState == WindowState.Normal)
                    {
                        _originalDimension = new Rect(currentMdiChild.Position.X, currentMdiChild.Position.Y,
                            currentMdiChild.ActualWidth, currentMdiChild.ActualHeight);
                    }

                    currentMdiChild.Visibility = Visibility.Visible;
                    // Maximizing resets the minimum size to DefaultMinWidth/DefaultMinHeight, and
                    // the window then fills the container's full width and its InnerHeight from
                    // (0, 0).
                    currentMdiChild.NonMaximizedState = currentMdiChild.PreviousWindowState;

                    currentMdiChild.MinWidth = currentMdiChild.DefaultMinWidth;
                    currentMdiChild.MinHeight = currentMdiChild.DefaultMinHeight;

                    currentMdiChild.Position = new Point(0, 0);
                    currentMdiChild.Width = mdiContainer.ActualWidth;
                    currentMdiChild.Height = mdiContainer.InnerHeight;

                    var viewer2 = (ScrollViewer)((Grid)mdiContainer.Content).Children[1];
                    if (viewer2 != null)
                    {
                        viewer2.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        viewer2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }

                    break;
            }

            // Minimizing does not raise UiSettingsChanged here, so a collapsed window reports no
            // new layout.
            if (needUpdateUiSettings && windowState != WindowState.Minimized)
            {
                currentMdiChild.OnUiSettingsChanged();
            }

            mdiContainer.InvalidateSize();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Hides UIElement.Focus for calls through an MdiChild reference. Instead of asking for
        /// keyboard focus it activates the child, and it does nothing while no container is set.
        /// </summary>
        public void Focus()
        {
            if (Container != null)
            {
                Activate();
            }
        }

        /// <summary>
        /// Builds this child's tab header from the current Title; later Title changes are not
        /// copied by this code. A left click activates the child. When closing is not allowed the
        /// close button is collapsed and the method returns early, so no context menu is attached.
        /// Container must be set first, because the "Close all tabs" command is bound to its
        /// CloseAllTabs.
        /// </summary>
        public void InitHeaderTabControl()
        {
            CurrentHeaderTabControl =
                new MdiChildTabHeaderControl
                {
                    Title = Title,
                    Margin = new Thickness(0, 0, 1, 1)
                };

            CurrentHeaderTabControl.MouseLeftButtonUp += CurrentHeaderTabControl_MouseLeftButtonUp;

            //If cannot close, make invisible
            if (!CanClose)
            {
                CurrentHeaderTabControl.CloseTabButton.Visibility = Visibility.Collapsed;
                return;
            }

            CurrentHeaderTabControl.CloseTabButton.Click += CloseTabButton_Click;

            var _contextMenu = new ContextMenu();

            _contextMenu.Items.Add(new MenuItem
            {
                Header = "Close current tab",
                Command = new DelegateCommand(CloseTab)
            });

            _contextMenu.Items.Add(new MenuItem
            {
                Header = "Close all tabs",
                Command = new DelegateCommand(Container.CloseAllTabs)
            });

            CurrentHeaderTabControl.ContextMenu = _contextMenu;

            // Automatic context-menu opening is disabled; the right-button handler opens the menu
            // itself.
            ContextMenuService.SetIsEnabled(CurrentHeaderTabControl, false);

            CurrentHeaderTabControl.MouseRightButtonDown += CurrentHeaderTabControlOnMouseRightButtonDown;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Removes the tab header, unhooks handlers, notifies the container and clears all
        /// references. With bulkClose true the child is not removed from Container.Children. Steps
        /// that use Container or the header must run before CleanLinkedReferences nulls them. The
        /// Closing event is not raised.
        /// </summary>
        public void Close(bool bulkClose = false)
        {
            Container.RemoveTabHeader(CurrentHeaderTabControl);

            if (bulkClose == false)
            {
                Container.Children.Remove(this);
            }

            DeAttachEvents();

            Container.OnChildRemoved(this);
            CleanLinkedReferences();
        }

        /// <summary>
        /// Public so other code can report a layout change through the same event as size changes.
        /// </summary>
        public void OnUiSettingsChanged()
        {
            UiSettingsChanged?.Invoke(this, new EventArgs());
        }

        private void CurrentHeaderTabControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Activate();
        }

        /// <summary>
        /// Makes this the container's active child, marks it focused and notifies the container. A
        /// maximized window hides its siblings. A minimized window is restored to the state it had
        /// before minimizing; for example Normal→Minimized→Activate sets WindowState to Normal, and
        /// RefreshSize then restores the saved bounds.
        /// </summary>
        public void Activate()
        {
            Container.ActiveMdiChild = this;
            Focused = true;

            Container.ChildActivated(this);

            if (WindowState == WindowState.Maximized)
            {
                Container.HideAllExcept(this);
            }
            //if current window state is minimize, then restore
            else if (WindowState == WindowState.Minimized)
            {
                WindowState = PreviousWindowState;
                this.Visibility = Visibility.Visible;
            }
        }

        private void CloseTabButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseTab();
        }

        /// <summary>
        /// Whether this child was active is read before it is removed and the container is
        /// notified. When the active tab is closed, the container is asked to open the last
        /// remaining child. Unlike Close, this always removes the child from Container.Children.
        /// </summary>
        public void CloseTab()
        {
            var isActive = Container.ActiveMdiChild == this;

            Container.RemoveTabHeader(CurrentHeaderTabControl);
            Container.Children.Remove(this);
            DeAttachEvents();

            Container.OnChildRemoved(this);

            if (isActive)
            {
                Container.TryOpenLastChild();
            }

            CleanLinkedReferences();
        }

        /// <summary>
        /// Opens the header's menu on right-button press and marks the event handled so it stops
        /// routing further.
        /// </summary>
        private void CurrentHeaderTabControlOnMouseRightButtonDown(object o, MouseButtonEventArgs e)
        {
            CurrentHeaderTabControl.ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Reverses the subscriptions made in the constructor, OnApplyTemplate and
        /// InitHeaderTabControl. The buttons are looked up again through Template, and the Click
        /// handlers are removed under the same Can checks used when they were added.
        /// CurrentHeaderTabControl must still be set here.
        /// </summary>
        private void DeAttachEvents()
        {
            this.Loaded -= MdiChild_Loaded;
            this.GotFocus -= MdiChild_GotFocus;
            this.SizeChanged -= MdiChild_SizeChanged;
            
            _minimizeButton = (Button)Template.FindName("MinimizeButton", this);
            _maximizeButton = (Button)Template.FindName("MaximizeButton", this);
            _closeButton = (Button)Template.FindName("CloseButton", this);
            
            if (_minimizeButton != null && CanMinimize)
            {
                _minimizeButton.Click -= MinimizeButton_Click;
            }

            if (_maximizeButton != null && CanMaximize)
            {
                _maximizeButton.Click -= MaximizeButton_Click;
            }

            if (_closeButton != null && CanClose)
            {
                _closeButton.Click -= CloseButton_Click;
            }

            if (_dragThumb != null)
            {
                _dragThumb.DragStarted -= Thumb_DragStarted;
                _dragThumb.DragDelta -= DragThumb_DragDelta;
                if (CanMaximize)
                {
                    _dragThumb.MouseDoubleClick -= DragThumb_MouseDoubleClick;
                }
            }

            CurrentHeaderTabControl.CloseTabButton.Click -= CloseTabButton_Click;
            CurrentHeaderTabControl.MouseLeftButtonUp -= CurrentHeaderTabControl_MouseLeftButtonUp;
            CurrentHeaderTabControl.MouseRightButtonDown -= CurrentHeaderTabControlOnMouseRightButtonDown;
        }

        /// <summary>
        /// Drops the links to the header, buttons and container. After this, any method that
        /// dereferences Container, such as Activate or a drag handler, cannot run on this child.
        /// </summary>
        private void CleanLinkedReferences()
        {
            CurrentHeaderTabControl = null;
            _minimizeButton = null;
            _maximizeButton = null;
            _closeButton = null;
            Container = null;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Double-clicking the title bar maximizes a Normal window and restores a Minimized one to
        /// Normal, and does nothing when the window is already maximized. Null arguments are passed
        /// because the click handlers do not read them.
        /// </summary>
        private void DragThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                    MaximizeButton_Click(null, null);
                    break;
                case WindowState.Minimized:
                    MinimizeButton_Click(null, null);
                    break;
            }
        }

        #endregion
    }
}
