/*
 * Asks a Yes/No/Cancel question about unsaved edits and maps the answer to save, discard or
 * cancel.
 */
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class UnsavedChangesGuard
	{
		private readonly MessageDialog _messageDialog;

		public UnsavedChangesGuard(MessageDialog messageDialog)
		{
			_messageDialog = messageDialog;
		}

		/// <summary>
		/// Yes maps to save and No to discard; every other result, including Cancel or None, maps
		/// to cancel.
		/// </summary>
		public UnsavedChangesChoice Choose(System.Windows.MessageBoxResult result)
		{
			switch (result)
			{
				case System.Windows.MessageBoxResult.Yes: return UnsavedChangesChoice.Save;
				case System.Windows.MessageBoxResult.No: return UnsavedChangesChoice.Discard;
				default: return UnsavedChangesChoice.Cancel;
			}
		}

		public UnsavedChangesChoice Ask()
		{
			return Choose(_messageDialog.Show(Resources.Dictionary.m_inventoryCountAutomationUnsavedPrompt, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxResult.Cancel));
		}
	}
}
