/*
 * Code-behind for the report designer host, which connects the designer's events to the
 * ReportBuilderViewModel set as DataContext. Loaded subscribes to DocumentOpened. Each opened
 * document then has its component changes hooked so that edits mark the view model as changed. A
 * top-level report is also pushed into the view model as the selected report. Function keys are
 * swallowed inside the designer.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Reports.Designer;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Reports.UserDesigner;

namespace OMS.UserControls.Reports.Designer
{
	public partial class ReportBuilder
	{
		public ReportBuilder()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Documents with changes close without the designer's built-in unsaved-changes prompt;
		/// documents without changes keep the default behavior.
		/// </summary>
		private void ReportDesigner_OnDocumentClosing(object sender, ReportDesignerDocumentClosingEventArgs e)
		{
			if (e.Document.HasChanges)
			{
				e.ShowConfirmationMessageIfDocumentContainsUnsavedChanges = false;
			}
		}

		private void ReportDesigner_OnLoaded(object sender, RoutedEventArgs e)
		{
			var viewModel = sender as ReportDesigner;

			if (viewModel != null)
			{
				viewModel.DocumentOpened += Designer_DocumentOpened;
			}
		}

		/// <summary>
		/// The change-service hook runs for every opened document, including subreports, before the
		/// MasterReport check. Only reports without a master replace SelectedReport.
		/// </summary>
		private void Designer_DocumentOpened(object sender, ReportDesignerDocumentEventArgs e)
		{
			var serviceContainer = (IComponentChangeService)(ReportDesigner?.ActiveDocument?.Report?.Site?.GetService(typeof(IComponentChangeService)));

			if (serviceContainer != null)
			{
				serviceContainer.ComponentChanged += Service_ComponentChanged;
			}

			if (ReportDesigner?.ActiveDocument?.Report?.MasterReport != null) return;

			if (DataContext is ReportBuilderViewModel viewModel)
			{
				if (ReportDesigner?.ActiveDocument?.Report != null)
				{
					viewModel.SelectedReport = ReportDesigner.ActiveDocument.Report;
				}
			}
		}

		private void Service_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			var viewModel = DataContext as ReportBuilderViewModel;

			if (viewModel != null)
			{
				viewModel.IsChanged = true;
			}
		}

		/// <summary>
		/// Marking the tunneling preview event as handled keeps any F1 through F24 press from
		/// reaching the designer's own key handling.
		/// </summary>
		private void ReportDesigner_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key is >= Key.F1 and <= Key.F24)
			{
				e.Handled = true;
			}
		}
	}
}
