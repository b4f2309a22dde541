/*
 * CloseOrder and the save-before-close prompt share one path through CheckChangedAndQuickSave.
 * That method returns true when there is nothing to save or the user answers No. It returns false
 * on Cancel, and otherwise passes back the result of SaveMainContent. CloseOrder closes the
 * window, marked as cancelled, only when that result is true.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// Closing and the save-before-close prompt of the item receipt, for their callers
    /// (IHandleEscOrder, IAskAndQuickSaveViewModel, AskAndQuickSave, AskAndClose, the report and box-label actions).
    /// </summary>
    public partial class ItemReceiptViewModel
    {
        /// <summary>
        /// Closes the window that shows the receipt.
        /// </summary>
        public void Close()
        {
            NavigationManager.CloseOwnerByViewModel(this);
        }

        /// <summary>
        /// Returns false and leaves the window open when the user cancels or the save returns
        /// false; after a successful save the window is still closed with IsCancel set.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true)
        {
            if (!await CheckChangedAndQuickSave())
                return false;

            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

            return true;
        }

        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false, bool skipThrowException = false)
        {
            if (!IsChanged)
                return true;

            if (string.IsNullOrWhiteSpace(message))
            {
                // A null, empty or whitespace message falls back to the printing/e-mailing
                // question or to the general save question.
                message = isPrintingOrEmailing ? OMS.Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : OMS.Resources.Dictionary.YouWantToSaveOrder;
            }

            var answer = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            if (answer == MessageBoxResult.Cancel)
                return false;
            if (answer == MessageBoxResult.No)
                return true;

            // Without skipThrowException an exception from the save reaches the caller; with it,
            // any exception counts as a failed save and yields false.
            if (!skipThrowException)
                return await QuickSave();

            try
            {
                return await QuickSave();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The interface version never sets skipThrowException, so save errors propagate to its
        /// callers.
        /// </summary>
        Task<bool> IAskAndQuickSaveViewModel<ItemReceiptModel>.CheckChangedAndQuickSave(string message, bool isPrintingOrEmailing)
            => CheckChangedAndQuickSave(message, isPrintingOrEmailing);

        private Task<bool> QuickSave()
        {
            return SaveMainContent();
        }
    }
}
