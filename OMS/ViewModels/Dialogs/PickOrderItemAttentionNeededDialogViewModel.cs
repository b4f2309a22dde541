/*
 * Backs a dialog where the user flags a pick order item as needing attention. The user ticks any
 * of three reasons and may add a message. Apply is enabled only while at least one box is ticked.
 * It ORs the ticked reasons into one PickOrderItemAttentionNeededReason and returns that with the
 * message through the dialog container. Closing returns a cancelled result with no payload.
 */
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dialogs.Models;
using OMS.Shared.Common.Enums.PickOrder;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dialogs
{
    public class PickOrderItemAttentionNeededDialogViewModel : BaseViewModel
    {
        private bool _isDamaged;
        private bool _isSubstitute;
        private bool _isOther;
        private string _message;

        public PickOrderItemAttentionNeededDialogViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(navigationManager, messenger, viewParams)
        {
        }

        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);
        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
        public bool IsDamaged { get => _isDamaged; set { _isDamaged = value; RaisePropertyChanged(() => IsDamaged); } }
        public bool IsSubstitute { get => _isSubstitute; set { _isSubstitute = value; RaisePropertyChanged(() => IsSubstitute); } }
        public bool IsOther { get => _isOther; set { _isOther = value; RaisePropertyChanged(() => IsOther); } }
        public string Message { get => _message; set { _message = value; RaisePropertyChanged(() => Message); } }

        private bool CanApply(BaseDialogContent dialog)
        {
            return IsDamaged || IsSubstitute || IsOther;
        }

        private void Apply(BaseDialogContent dialog)
        {
            // Starts from None and ORs in each ticked box, so ticking Damaged and Other yields
            // Damaged | Other.
            var reason = PickOrderItemAttentionNeededReason.None;
            if (IsDamaged)
            {
                reason |= PickOrderItemAttentionNeededReason.Damaged;
            }
            if (IsSubstitute)
            {
                reason |= PickOrderItemAttentionNeededReason.Substitute;
            }
            if (IsOther)
            {
                reason |= PickOrderItemAttentionNeededReason.Other;
            }

            var result = new CloseParameter<PickOrderItemAttentionNeededDialogResult>
            {
                Result = new PickOrderItemAttentionNeededDialogResult
                {
                    Reason = reason,
                    Message = Message
                }
            };
            // With no dialog passed to the command, nothing is returned.
            dialog?.DialogContainer.SetResult(result);
        }

        private void CloseDialog(BaseDialogContent dialog)
        {
            // IsCancel marks the dialog as dismissed; Result is left unset.
            dialog?.DialogContainer.SetResult(new CloseParameter<PickOrderItemAttentionNeededDialogResult>
            {
                IsCancel = true
            });
        }
    }
}
