/*
 * Verifies the items of a saved pick order and returns the order to in-process. It goes ahead only
 * when CheckChangedItemLocations returns true and the order saves as Verified. It then sends each
 * item's Verified flag and asks the service to send the order back. On success it closes the view
 * and broadcasts ORDER_PACK_ITEMS_VERIFIED.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;

namespace OMS.ViewModels.PickOrder.Edit
{
    public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
    {
        #region public methods

        /// <inheritdoc />
        public async Task<bool> VerifyItems(BaseChildControl window)
        {
            // An order without an Id cannot be verified, so this returns false before any check or
            // save runs.
            if (!Model.Id.HasValue)
            {
                return false;
            }

            if (await CheckChangedItemLocations())
            {
                // The sub-status stays Verified if it already is, otherwise it becomes Delivered.
                // A failed save returns false before any verification data is sent.
                if (!await SaveBase(window, PickOrderStatus.Verified, Model?.SubStatus == OMS.Models.Shared.PickOrder.Enums.PickOrderSubStatus.Verified ? OMS.Models.Shared.PickOrder.Enums.PickOrderSubStatus.Verified : OMS.Models.Shared.PickOrder.Enums.PickOrderSubStatus.Delivered, false, false, false, false, false, true))
                {
                    return false;
                }

                Wait();

                var verifiedModel = new SaveVerificationModel
                {
                    PickOrderId = Model.Id.Value,
                    Items = Items.Where(x => !x.IsHeader && !x.IsEmptyItem && (x.Model.Id != null)).Select(x => new VerifyPickOrderItemModel { PickOrderItemId = x.Model.Id.Value, Verified = x.Verified }).ToList()
                };

                await _service.SaveVerification(verifiedModel);

                var sentBack = await _service.SendBackToInProcess(Model.Id.Value);

                Wait(false);

                // Closing and the broadcast depend only on the send-back result, which is also the
                // method's return value.
                if (sentBack)
                {
                    // With no window given, the owner that hosts this view model is closed
                    // instead.
                    if (window is null)
                    {
                        NavigationManager.CloseOwnerByViewModel(this);
                    }
                    else
                    {
                        NavigationManager.CloseWindow(window);
                    }

                    Messenger.Send(EventMessageTypes.ORDER_PACK_ITEMS_VERIFIED, true);
                }

                return sentBack;
            }

            return false;
        }

        #endregion public methods
    }
}
