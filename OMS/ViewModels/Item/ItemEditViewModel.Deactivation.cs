/*
 * Holds two private helpers of the item editor. One vets a request to mark the item inactive: it
 * asks the server whether the item's children can be deactivated and whether the item is used in a
 * bill of materials, then checks the on-hand quantity. If any check fails, it shows an info
 * message and sets IsInactive back to false. The other preselects a package type by id from the
 * loaded list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using OMS.Domain.Base.Interfaces;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Resources;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item;

public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
{
    /// <summary>
    /// The checks run only when SetProperty returns true and the requested value is true; turning
    /// the flag off skips every check.
    /// </summary>
    private async void VerifyItemDeactivation(bool value)
    {
        if (SetProperty(() => IsInactive, () => Model.IsInactive, Model, value, false, false) && value)
        {
            // The server checks need an id, so an unsaved item goes straight to the on-hand check.
            if (Id != null)
            {
                DeactivateItemInfoDto dis = await _itemService.CanDeactivateChildren(Id.Value);
                if (!dis.IsCanDisactivate)
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_isCanChildinActive, OMS.Shared.Common.Enums.MessageType.Info);
                    IsInactive = false;
                    return;
                }

                // Runs only after the children check passes, and the first check that fails stops
                // the method.
                if (await _itemGroupService.IsItemPartBillOfMaterials(Id.Value))
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_itemUsedInBillOfMaterials, OMS.Shared.Common.Enums.MessageType.Info);
                    IsInactive = false;
                    return;
                }
            }
            
            // A null OnHand skips the check, and so does a zero quantity. Any other quantity
            // blocks deactivation unless the item is a Vehicle, which is exempt.
            if (OnHand != null)
            {
                if (OnHand != 0)
                {
                    if (Model is { IsInactive: true, Type: not ItemType.Vehicle })
                    {
                        _messageDialog.Show(OMS.Resources.Dictionary.m_itemOnHandNeedToBeZero, OMS.Shared.Common.Enums.MessageType.Info);
                        IsInactive = false;
                    }
                }
            }
        }
    }

    private async void SetPackageTypeDefaultValue(int? preselectedPackageType)
    {
        // An id that is null or absent from the list leaves PackageType unchanged.
        // The package types are the list TryLoadPackageTypesAsync loaded for the carrier and service.
        List<NameDto> list = (PackageTypes ?? new ObservableRangeCollection<NameDto>()).ToList();

        // Matches on Id; if several entries share the id, the first one wins.
        NameDto packageType = list.FirstOrDefault(pt => pt.Id == preselectedPackageType);
        if (packageType != null)
        {
            SelectedPackageType = packageType;
        }
    }
}
