/*
 * Wraps one offer DTO as a list row; every property except `Files` reads straight through `Model`,
 * so `Model` must be set before those getters are read, while `Files` is filled in separately by
 * the owning list.
 */
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Remote;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;


namespace OMS.ViewModels.CrmInventoryOverview
{
    public class CrmInventoryOverviewOpportunitiesOfferItemViewModel : NotificationObject, IBaseListItemModel, IIdModel
    {
        private CRMInventoryOfferItemOverviewDto _model;
        private IList<AttachFileViewModel> _files;
        public CRMInventoryOfferItemOverviewDto Model { get => _model; set => SetProperty(() => Model, ref _model, value); }
        /// <summary>
        /// Reading or writing `Id` goes to `Model.Id`, so setting it changes the wrapped DTO
        /// itself.
        /// </summary>
        public long? Id { get => Model.Id; set => Model.Id = value; }
        public DateTime OfferDate => Model.OfferDate;
        public string OfferName => Model.OfferName;
        /// <summary>
        /// Held apart from the DTO because it carries file view models built by the list, not raw
        /// file data.
        /// </summary>
        public IList<AttachFileViewModel> Files { get => _files; set => SetProperty(() => Files, ref _files, value); }
        public IList<NameDto> Items => Model.Items;
        public string UserName => Model.UserName;
        public InventoryOfferStatus Status => Model.Status;
    }
}
