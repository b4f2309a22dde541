using System.Windows;
using System.Windows.Input;
using MireDex.Client.Utils;
using OMS.Shared.Common.Weak;

namespace OMS.View.Core
{
    /// <summary>
    /// A view shown in a tab or a dialog window: its size and window capabilities, and the command run when it
    /// is asked to close.
    /// </summary>
    public interface IBaseChildControl : IDisposable
    {
        object DataContext { get; set; }

        DependencyObject Parent { get; }

        int DefaultWidth { get; }
        int? DefaultMinWidth { get; }
        int? DefaultMaxWidth { get; }
        int DefaultHeight { get; }
        int? DefaultMinHeight { get; }
        int? DefaultMaxHeight { get; }
        bool Resizable { get; }
        bool CanMinimize { get; }
        bool CanMaximize { get; }
        bool CanClose { get; }
        bool ShowWindowHeader { get; }

        /// <summary>Run (with the control as parameter) when the view is asked to close; null closes at once.</summary>
        ICommand CloseWindowCommand { get; set; }

        /// <summary>Called once the view has been closed and removed.</summary>
        void AfterCloseAction();

        /// <summary>The hash of the view model: which record the open view shows.</summary>
        string GetHash();

        /// <summary>The hash the view model would have when opened with these parameters.</summary>
        string CalculateHash(ViewParams viewParams);
    }

    /// <summary>A view that announces when its delayed content has been built and placed.</summary>
    public interface IBaseWindowEvents
    {
        FastSmartWeakEvent<EventHandler<EventArgs>> AfterInit { get; }
    }

    /// <summary>A view that finishes its set-up after it has been placed.</summary>
    public interface IDelayedWindow
    {
        /// <summary>Builds the view (XAML and view model) after it has been placed in its parent.</summary>
        Task ExecuteInitializeComponent(FrameworkElement parent);
    }

    /// <summary>A view that asks for confirmation before its window closes.</summary>
    public interface ICloseConfirmationWindow
    {
        string Message { get; }

        bool CloseApplication { get; }
    }
}
