/*
 * Wraps one inventory offer DTO as a list row, exposing its name, sent date and customers through
 * read-through properties, while Id and CustomerDisplayNames are plain values set by the caller.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.CrmInventoryOverview;

public class CRMInventoryOverviewOfferListItemViewModel : NotificationObject, IBaseListItemModel
{
    #region Members

    private CRMInventoryOfferListItemDto _model;

    #endregion

    #region Properties

    public long? Id { get; set; }

    public CRMInventoryOfferListItemDto Model { get => _model; set => SetProperty(() => Model, ref _model, value); }

    /// <summary>
    /// These three read Model on every access, so they throw NullReferenceException while Model is
    /// null.
    /// </summary>
    public string OfferSubject => Model.OfferName;

    public DateTime DateSent => Model.SentDate;

    public IList<NameDto> Customers => Model.Customers;

    public string CustomerDisplayNames { get; set; }
    #endregion
}
