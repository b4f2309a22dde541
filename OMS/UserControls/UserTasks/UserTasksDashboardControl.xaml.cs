using DevExpress.Xpf.Scheduling;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.UserTask.List;
using System.Windows;
using System.Windows.Input;

namespace OMS.UserControls.UserTasks
{
	/// <summary>
	/// Interaction logic for UserTasksDashboardControl.xaml
	/// </summary>
	public partial class UserTasksDashboardControl : BaseChildControl
	{
		public UserTasksDashboardControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sizing is applied on load as well as on resize, because ActualHeight is only meaningful
		/// once the scheduler has been laid out.
		/// </summary>
		private void Scheduler_OnLoaded( object sender, RoutedEventArgs e )
		{
			AdjustAllDayAreaHeight();
		}

		private void Scheduler_OnSizeChanged( object sender, SizeChangedEventArgs e )
		{
			AdjustAllDayAreaHeight();
		}	

		private void AdjustAllDayAreaHeight()
		{
			// Handlers may fire before the named XAML elements exist, so skip until both are set.
			if( scheduler == null || weekView == null)
				return;

			double schedulerHeight = scheduler.ActualHeight;
			// The all-day area is stretched to fill the scheduler minus a fixed 72 pixel
			// allowance; a 600 pixel scheduler gives a 528 pixel minimum.
			weekView.AllDayAreaMinHeight = schedulerHeight - 72;
		}

		/// <summary>
		/// A double click on an appointment opens its task: the event goes to the command, which
		/// reads the appointment under the clicked element.
		/// </summary>
		private void Scheduler_OnMouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			( DataContext as UserTaskListViewModel )?.OpenUserTaskEditCommand.Execute( e );
		}

		private void Scheduler_OnPopupMenuShowing( object sender, PopupMenuShowingEventArgs e )
		{
			// Cancelling every popup menu means the calendar never shows its built-in context
			// menu.
			e.Cancel = true;
		}
	}
}
