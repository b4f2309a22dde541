/*
 * Wraps one opportunity customer DTO for list display: Model holds the DTO, and Id and the
 * read-only name, last order date and offers-sent properties read straight through to it, with Id
 * also writing back.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.CrmInventoryOverview;

public class CRMInventoryOverviewOpportunityCustomerItemViewModel : NotificationObject, IBaseListItemModel, IIdModel
{
    #region Backing Field

    private CRMInventoryOpportunityCustomerDto _model;
    #endregion

    #region Constructors

    #endregion

    #region Properties

    #region Commands

    #endregion

    public CRMInventoryOpportunityCustomerDto Model
    {
        get { return _model; }
        set { SetProperty(ref _model, value); }
    }

    /// <summary>
    /// Every pass-through property dereferences Model, so Model must be assigned before any is
    /// read; MapSearchResultToItems sets it right after resolving the item.
    /// </summary>
    public long? Id
    {
        get { return Model.Id; }
        set { Model.Id = value; }
    }

    public string CustomerName { get { return Model.CustomerName; } }
    public string CustomerDisplayName { get { return Model.CustomerDisplayName; } }
    public DateTime? LastOrderDate { get { return Model.LastOrderDate; } }
    public int OffersSent { get { return Model.OffersSent; } }

    #endregion

    #region Public

    #endregion

    #region Protected

    #endregion

    #region Private

    #endregion

    #region Event Handlers

    #endregion
}
