/*
 * Backs a point-of-sale dialog where the cashier picks either a listed discount campaign or a
 * coupon typed by number, and hands the choice back to the hosting dialog container as a result
 * object. SetInput has to run first, because it copies the customer, totals and order lines that
 * the campaign search, the coupon lookup and the applicability check all read, and it may
 * preselect an existing campaign. Typing a coupon number starts a lookup whose task is kept so
 * Accept can wait for it. Each coupon found is then checked against the order lines, and a failed
 * check either prompts the cashier or clears the choice. Every close path goes through
 * CloseDialog, which turns cancel, skip, remove or accept into distinct results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.DiscountCampaign.Applicable;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleDiscountCampaignDialogViewModel : BaseViewModel
    {
        private readonly DiscountCampaignService _discountCampaignService;
        private readonly MessageDialog _messageDialog;

        private long _customerId;
        private long? _customerTypeId;
        private decimal _total;
        private decimal _qty;
        private bool _isAnonymousCustomer;

        /// <summary>
        /// SetInput sets this when it is given a campaign. While it is set, a failed applicability
        /// check shows no message. Only the known-customer branch of CheckSelectedCampaign clears
        /// it, so that later failures warn as usual.
        /// </summary>
        private bool _setInitialCampaign;
        private List<PointOfSaleItemViewModel> _orderItems;
        private string _couponNumber;

        public PointOfSaleDiscountCampaignDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            DiscountCampaignService discountCampaignService, MessageDialog messageDialog) : base(navigationManager, messenger, viewParams)
        {
            _discountCampaignService = discountCampaignService;
            _messageDialog = messageDialog;
        }

        #region Properties

        private ObservableRangeCollection<DiscountCampaignShortModel> _availableCampaigns;
        private DiscountCampaignShortModel _selectedAvailableCampaign;
        private DiscountCampaignShortModel _selectedCoupon;
        /// <summary>
        /// Holds the latest coupon lookup started by the CouponNumber setter, so AcceptDialog can
        /// await it. The applicability check that the lookup starts is not part of this task and is
        /// not awaited.
        /// </summary>
        private Task _couponSearch;

        #endregion

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchAvailableCampaignsCommand => GetAsyncCommand(() => SearchAvailableCampaignsCommand, SearchCampaigns);
        public DelegateCommand AcceptDialogCommand => GetCommand(() => AcceptDialogCommand, AcceptDialog);
        public DelegateCommand SkipDialogCommand => GetCommand(() => SkipDialogCommand, SkipDialog);
        public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);
        public DelegateCommand RemoveCampaignDialogCommand => GetCommand(() => RemoveCampaignDialogCommand, RemoveCampaignDialog);
        public DelegateCommand RemoveOrderCampaignCommand => GetCommand(() => RemoveOrderCampaignCommand, RemoveOrderCampaign);

        #endregion

        #region Getters/Setters

        public DiscountCampaignShortModel SelectedAvailableCampaign
        {
            get => _selectedAvailableCampaign;
            set => SetProperty(() => SelectedAvailableCampaign, ref _selectedAvailableCampaign, value);
        }

        public ObservableRangeCollection<DiscountCampaignShortModel> AvailableCampaigns
        {
            get => _availableCampaigns;
            private set => _availableCampaigns = value;
        }

        public string CouponNumber
        {
            get => _couponNumber;
            set
            {
                _couponNumber = value;
                // Every assignment, an empty one included, starts a new lookup and replaces the
                // stored task. This setter raises no change notification of its own.
                _couponSearch = SearchCoupon(value);
            }
        }

        public DiscountCampaignShortModel SelectedCoupon
        {
            get => _selectedCoupon;
            private set => SetProperty(() => SelectedCoupon, ref _selectedCoupon, value);
        }

        #endregion

        #region Public methods

        private BaseDialogControl _owner;

        /// <summary>
        /// Keeps the container as a fallback for CloseDialog when a command runs with null content,
        /// as the message-dialog callbacks do through AcceptDialog(null).
        /// </summary>
        public void SetOwner(BaseDialogContent obj)
        {
            _owner = obj?.DialogContainer;
        }

        /// <summary>
        /// A null model leaves all state at its defaults. A preselected campaign goes to
        /// SelectedCoupon or SelectedAvailableCampaign by IsCoupon. CouponNumber is not set here,
        /// so no lookup or applicability check runs.
        /// </summary>
        public void SetInput(PointOfSaleDiscountCampaignDialogModel model)
        {
            if (model == null)
            {
                return;
            }

            _customerId = model.CustomerId;
            _customerTypeId = model.CustomerTypeId;
            _total = model.Total;
            _qty = model.Qty;
            _isAnonymousCustomer = model.IsAnonymousCustomer;
            _orderItems = model.OrderItems;

            if (model.SelectedCampaign == null)
            {
                return;
            }

            _setInitialCampaign = true;

            if (model.SelectedCampaign.IsCoupon)
            {
                SelectedCoupon = model.SelectedCampaign;
            }
            else
            {
                SelectedAvailableCampaign = model.SelectedCampaign;
            }
        }

        #endregion

        #region Private methods

        #region Commands methods

        /// <summary>
        /// Loads one page of campaigns, filtered by name, the current time, customer type, order
        /// total and quantity. Skip 0 replaces the list: for example Skip 0, Take 20 shows the
        /// first 20. Any larger Skip, such as 20, appends the next page. The result is false once a
        /// page comes back empty.
        /// </summary>
        private async Task<bool> SearchCampaigns(SearchFilterModel filter)
        {
            // The one-time-discount filter flag is set only for anonymous customers.
            var isPOS = _isAnonymousCustomer;

            var campaigns = await _discountCampaignService.LoadAvailableCampaigns(new AvailableDiscountCampaignFilter
            {
                Name = filter.Search,
                Date = DateTime.Now,
                CustomerTypeId = _customerTypeId,
                Total = _total,
                Qty = _qty,
                SearchOnlyNotUseOneTimeDiscount = isPOS,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip > 0)
            {
                AvailableCampaigns.AddRange(campaigns);
            }
            else
            {
                AvailableCampaigns = new ObservableRangeCollection<DiscountCampaignShortModel>(campaigns);
                // The AvailableCampaigns setter raises no notification, so a replaced list has to
                // be announced here or the view keeps showing the old one.
                RaisePropertyChanged(() => AvailableCampaigns);
            }

            return campaigns.Any();
        }

        /// <summary>
        /// A blank or whitespace number clears SelectedCoupon without calling the service.
        /// Otherwise the loaded coupon becomes the selection, and a null result clears it and skips
        /// the check.
        /// </summary>
        private async Task SearchCoupon(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                SelectedCoupon = null;
                return;
            }

            var campaign = await _discountCampaignService.LoadCouponByNumber(number, _customerId, _customerTypeId, true);
            SelectedCoupon = campaign;
            CheckSelectedCampaign(campaign, true);
        }

        private void CancelDialog(BaseDialogContent obj)
        {
            CloseDialog(false, true, false, obj);
        }

        private async void AcceptDialog(BaseDialogContent obj)
        {
            // A coupon typed just before Accept is still being looked up: Accept waits for it.
            if (_couponSearch != null)
            {
                await _couponSearch;
            }

            CloseDialog(false, false, false, obj);
        }

        private void SkipDialog(BaseDialogContent obj)
        {
            CloseDialog(true, false, false, obj);
        }

        private void RemoveCampaignDialog(BaseDialogContent obj)
        {
            CloseDialog(false, false, true, obj);
        }

        /// <summary>
        /// Uses the content's container, or else the owner set by SetOwner; if there is neither, no
        /// result is set. Flags are tested in the order cancel, skip, remove, and each caller sets
        /// at most one of them. Cancel yields a null result, while the others yield a result
        /// object.
        /// </summary>
        private void CloseDialog(bool skip, bool cancel, bool remove, BaseDialogContent obj)
        {
            var dialog = obj?.DialogContainer ?? _owner;

            if (cancel)
            {
                dialog?.SetResult(null);
                return;
            }

            if (skip)
            {
                dialog?.SetResult(new PointOfSaleDiscountCampaignDialogResult
                {
                    Skipped = true
                });
                return;
            }

            if (remove)
            {
                dialog?.SetResult(new PointOfSaleDiscountCampaignDialogResult
                {
                    Remove = true
                });
                return;
            }

            // A listed campaign wins over a coupon when both are selected.
            dialog?.SetResult(new PointOfSaleDiscountCampaignDialogResult
            {
                SelectedCampaign = SelectedAvailableCampaign ?? SelectedCoupon
            });
        }

        /// <summary>
        /// Clears both selections without closing the dialog; the typed coupon number text stays.
        /// </summary>
        private void RemoveOrderCampaign()
        {
            SelectedCoupon = null;
            SelectedAvailableCampaign = null;
        }

        #endregion

        /// <summary>
        /// Runs without being awaited after a coupon lookup, so its prompts can appear after the
        /// lookup task has finished. A valid result ends it silently. A failure not tied to a
        /// preselected campaign prompts the cashier. For an anonymous customer, OK keeps the value
        /// and accepts the dialog, and Cancel clears both selections. For a known customer, OK
        /// clears the rejected selection. When a preselected campaign is involved, no message is
        /// shown: an anonymous customer's dialog closes with the current selection, and a known
        /// customer just clears the flag.
        /// </summary>
        private async void CheckSelectedCampaign(DiscountCampaignShortModel value, bool isCoupon)
        {
            if (value == null || _orderItems == null)
            {
                return;
            }

            // Each order line is turned into its unique id, item id, ordered quantity and amount
            // for the service check.
            var items = _orderItems.Select(x => new DiscountCampaignApplicableItem
            {
                InternalUniqueId = x.Model.InternalUniqueId,
                ItemId = x.ShortModel.Id,
                Qty = x.Ordered,
                Amount = x.Amount
            }).ToList();

            var canApply = await _discountCampaignService.CanDiscountCampaignApplyForCustomer(new DiscountCampaignValidationFilter(_customerId, value.Id, items, true, _isAnonymousCustomer));

            if (canApply.Valid)
            {
                return;
            }

            if (!_setInitialCampaign)
            {
                if (_isAnonymousCustomer)
                {
                    _messageDialog.ShowOkCancelDialog(new MessageDialogProperties
                    {
                        Message =
                            $"Không đủ điều kiện để áp dụng coupon giảm giá. Lý do: {canApply.Message}. Nhấn tiếp tục để áp dụng coupon hoặc hủy bỏ coupon.",
                        OnOkAction = () =>
                        {
                            if (value.IsCoupon)
                            {
                                SelectedCoupon = value;
                                AcceptDialog(null);
                                return;
                            }

                            SelectedAvailableCampaign = value;
                            AcceptDialog(null);
                        },
                        OnCancelAction = () =>
                        {
                            SelectedCoupon = null;
                            SelectedAvailableCampaign = null;
                        }
                    });
                }
                else
                {
                    _messageDialog.ShowOkDialog(new MessageDialogProperties
                    {
                        Message = $"Không đủ điều kiện để áp dụng coupon giảm giá. Lý do: {canApply.Message}",
                        OnOkAction = () =>
                        {
                            if (isCoupon)
                            {
                                SelectedCoupon = null;
                                // Blanking the number starts a lookup that returns at once after
                                // clearing SelectedCoupon.
                                CouponNumber = string.Empty;
                            }
                            else
                            {
                                SelectedAvailableCampaign = null;
                            }
                        }
                    });
                }
            }
            else
            {
                if (_isAnonymousCustomer)
                {
                    AcceptDialog(null);
                }
                else
                {
                    _setInitialCampaign = false;
                }
            }
        }

        #endregion
    }
}
