/*
 * Represents one row of the unlink-barcode dialog: a selling item, the id of its link to the
 * searched barcode, and a selection flag. The unassign command first checks with the command
 * execution manager that the command is not restricted. It then removes the link through the
 * barcode service while the busy state is shown, and sets IsUnassign, which makes
 * CanUnassignBarcode return false.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleItemUnlinkBarcodeDialogItemViewModel : BaseViewModel, ISelectableItemViewModel
    {
        private readonly ItemBarcodeService _itemBarcodeService;
        private readonly CommandExecutionManager _commandExecutionManager;

        #region Properties

        /// <summary>
        /// Set by the parent dialog from the matching link. Null or 0 keeps unassign disabled,
        /// because both null &gt; 0 and 0 &gt; 0 are false.
        /// </summary>
        public long? ItemBarcodeId { get; set; }

        private SellingItemModel _itemsFunded;

        private string _infoBarcode;
        private bool _isUnassign;
        private bool _selected;
        #endregion

        public PointOfSaleItemUnlinkBarcodeDialogItemViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemBarcodeService itemBarcodeService,
            CommandExecutionManager commandExecutionManager)
            : base(navigationManager, messenger, viewParams)
        {
            _itemBarcodeService = itemBarcodeService;
            _commandExecutionManager = commandExecutionManager;
        }

        #region Command

        #region - Assign -

        public SimpleAsyncDelegateCommand UnassignBarcodeCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UnassignBarcodeCommand, UnassignBarcode, CanUnassignBarcode);

        /// <summary>
        /// The order is restriction check, then removal, then the flag. If Remove throws, the busy
        /// state is cleared and IsUnassign stays false.
        /// </summary>
        async Task UnassignBarcode()
        {
            // check security
            if (!await GetCheckRestrictTask(() => UnassignBarcodeCommand, OnEmpty))
                return;

            // invocation command
            await ExecuteAsyncCommand(async () => await _itemBarcodeService.Remove(new List<long> { ItemBarcodeId.Value }));

            IsUnassign = true;
        }

        /// <summary>
        /// Whether the command may run now: while the execution manager holds it as running it is
        /// restricted, onRestricted is called and false is returned.
        /// </summary>
        private Task<bool> GetCheckRestrictTask<TCommand>(Expression<Func<TCommand>> command, Action onRestricted)
        {
            // Takes the name from the lambda body: () => UnassignBarcodeCommand gives
            // "UnassignBarcodeCommand", the same name CanUnassignBarcode checks with nameof. If
            // the body is not a member access, the name is null and the command counts as not
            // restricted.
            var commandName = (command.Body as MemberExpression)?.Member.Name;

            if (commandName != null && !_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                onRestricted?.Invoke();
                // Both outcomes are completed tasks; no asynchronous work happens here.
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Nothing is done for a restricted command beyond not running it.
        /// </summary>
        private void OnEmpty()
        {
        }

        /// <summary>
        /// Runs the command's work with the busy state shown.
        /// </summary>
        private async Task ExecuteAsyncCommand(Func<Task> action)
        {
            // The finally block turns the busy state off even when the action throws.
            Wait(true);

            try
            {
                await action();
            }
            finally
            {
                Wait(false);
            }
        }

        bool CanUnassignBarcode()
        {
            // The same restriction check as the run path, so the command shows as disabled while
            // it is restricted.
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(UnassignBarcodeCommand)))
                return false;

            // With ItemBarcodeId 15 and no unassign yet, this returns true. After a successful
            // removal, IsUnassign is true and it returns false.
            return !IsUnassign && ItemBarcodeId > 0;
        }

        #endregion

        #endregion

        #region Properties

        public string InfoBarcode => _infoBarcode;

        public SellingItemModel Item
        {
            get => _itemsFunded;
            set => _itemsFunded = value;
        }

        public bool IsUnassign
        {
            get => _isUnassign;
            set => _isUnassign = value;
        }

        public bool Selected
        {
            get => _selected;
            set => _selected = value;
        }

        #endregion

    }
}
