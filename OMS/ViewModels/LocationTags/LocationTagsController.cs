using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.UserControls.LocationTags.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.LocationTags.Models;

namespace OMS.ViewModels.LocationTags
{
    /// <summary>
    /// Host-shared controller for the Location Tag dialogs + summary panel binding. The
    /// controller is EDIT-FORM AGNOSTIC — it does not know anything about the host's data model.
    /// The host wires the controller to its own form by:
    ///   1. supplying the <see cref="LocationTagsPanelViewModel"/> instance to bind to the row tiles,
    ///   2. calling <see cref="Load"/> after the host loads (or changes) the entity id / type, and
    ///   3. wiring the panel's commands to this controller's
    ///      <see cref="OpenManageTag"/> / <see cref="OpenReduceFromZone"/> / <see cref="OpenHistory"/>.
    /// </summary>
    public class LocationTagsController
    {
        private readonly LocationTagService _locationTagService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ViewParams _viewParams;
        /// <summary>
        /// Incremented by every load and by dialog results; a load finishing with a stale value
        /// discards its result.
        /// </summary>
        private int _loadGeneration;

        /// <summary>
        /// True when the Location Tags feature is enabled in the company settings, as read by the last load.
        /// </summary>
        public bool IsEnabled { get; private set; }

        public LocationTagsController(
            LocationTagService locationTagService,
            CompanySettingsProvider companySettingsProvider,
            ViewParams viewParams)
        {
            _locationTagService = locationTagService;
            _companySettingsProvider = companySettingsProvider;
            _viewParams = viewParams;
        }

        /// <summary>
        /// Refreshes the panel content based on the current entity id, type and the
        /// <see cref="CompanySettingsDto.EnableLocationTagsOnOrderFlow"/> flag. Pass null <paramref name="entityId"/>
        /// when the host has no committed entity (e.g. transient model still being created) — the panel just hides.
        /// </summary>
        public async Task Load(LocationTagsPanelViewModel panel, long? entityId, BusinessObjectType entityType)
        {
            // No panel means nothing to bind, so no generation is taken.
            if (panel == null) return;

            // Taken before any await so overlapping calls get distinct, ordered values.
            var generation = ++_loadGeneration;

            // Read the flag from the cached company settings; the relations themselves are
            // re-fetched on every load.
            var companySettings = await _companySettingsProvider.Get();
            // Missing settings count as disabled.
            var featureEnabled = companySettings?.EnableLocationTagsOnOrderFlow == true;

            // Disabled feature, no id or a non-positive id hides the panel without querying
            // relations.
            if (!featureEnabled || !entityId.HasValue || entityId.Value <= 0)
            {
                // Checked here too because the settings await can let a newer Load start.
                if (generation != _loadGeneration) return; // a newer Load won the race
                IsEnabled = featureEnabled;
                panel.Apply(null, featureEnabled);
                return;
            }

            var relations = await _locationTagService.LoadLocationTagRelations(entityId.Value, entityType);

            // Late-arrival guard: a slow query from an older entity must not overwrite
            // a newer load.
            if (generation != _loadGeneration) return;

            IsEnabled = featureEnabled;
            panel.Apply(relations, featureEnabled);
        }

        /// <summary>
        /// Loads the Location Tags grid sections for every sale order on an Item Receipt — one section
        /// per sale order, listing its location tags with box totals. Each section carries its own
        /// <see cref="LocationTagsPanelViewModel"/> whose rows open the Manage dialog in Item Receipt mode.
        /// Empty when the feature is off or nothing is tagged.
        /// </summary>
        public async Task<IList<LocationTagsSectionViewModel>> LoadForItemReceipt(long? itemReceiptId, string itemReceiptNumber = null)
        {
            // Non-positive ids are treated as no saved receipt.
            if (!itemReceiptId.HasValue || itemReceiptId.Value <= 0) return Array.Empty<LocationTagsSectionViewModel>();

            var companySettings = await _companySettingsProvider.Get();
            // Sections are built after this assignment, so they use the flag just read.
            IsEnabled = companySettings?.EnableLocationTagsOnOrderFlow == true;
            if (!IsEnabled) return Array.Empty<LocationTagsSectionViewModel>();

            var itemReceiptTags = await _locationTagService.LoadItemReceiptLocationTags(itemReceiptId.Value);
            if ((itemReceiptTags?.Sections).IsNullOrEmpty() || itemReceiptTags.Sections.Count == 0) return Array.Empty<LocationTagsSectionViewModel>();

            // Each section gets its own panel and commands bound to that section's ship orders.
            var sectionViewModels = itemReceiptTags.Sections.Select(section => CreateSection(section, itemReceiptNumber)).ToList();

            return sectionViewModels;
        }

        /// <summary>
        /// Opens the shared <see cref="ManageLocationTagDialog"/> with the panel's currently displayed
        /// relations and whichever ship orders are authoritative for the surrounding form. Returns true
        /// when the dialog returned relations and the panel was refreshed.
        /// </summary>
        public async Task<bool> OpenManageTag(LocationTagsPanelViewModel panel, Guid? relationId, IList<long> shipOrderIds, string sourceDocumentNumber = null, BusinessObjectType? sourceDocumentType = null)
        {
            if (panel == null) return false;

            // Passed through shared ViewParams; it must be set before the dialog builds its view
            // model.
            _viewParams["InputModel"] = new ManageLocationTagDialogInputModel
            {
                RelationId = relationId,
                Rows = panel.Rows.Select(x => x.Model).ToList(),
                ShipOrderIds = shipOrderIds?.Distinct().ToList() ?? new List<long>(),
                SourceDocumentNumber = sourceDocumentNumber,
                SourceDocumentType = sourceDocumentType
            };

            var result = await new DialogControl<LocationTagRelationsModel>(typeof(ManageLocationTagDialog)).ShowDialog();

            // Null result means cancelled; the panel keeps its rows.
            if (result == null) return false;

            // Bumped so a Load still in flight cannot overwrite what the dialog returned.
            _loadGeneration += 1;
            panel.Apply(result, IsEnabled);
            return true;
        }

        /// <summary>
        /// Opens the shared <see cref="ReduceLocationTagDialog"/> for the panel's rows, preselecting the
        /// clicked row (none when no relation is given). Returns true when the dialog returned relations and the panel was refreshed.
        /// </summary>
        public async Task<bool> OpenReduceFromZone(LocationTagsPanelViewModel panel, long pickOrderId, Guid? relationId = null)
        {
            // Reduce needs at least one existing row to reduce from.
            if (panel == null || panel.Rows.Count == 0) return false;

            _viewParams["InputModel"] = new ReduceLocationTagDialogInputModel
            {
                PickOrderId = pickOrderId,
                SelectedRelationId = relationId,
                Rows = panel.Rows.Select(x => x.Model).ToList()
            };

            var result = await new DialogControl<LocationTagRelationsModel>(typeof(ReduceLocationTagDialog)).ShowDialog();

            if (result == null) return false;

            // Same stale-load guard as after Manage.
            ++_loadGeneration;
            panel.Apply(result, IsEnabled);
            return true;
        }

        /// <summary>
        /// Opens the read-only LT history grid for the host entity. <paramref name="entityType"/>
        /// tells the dialog which kind of document the history belongs to.
        /// </summary>
        public async Task<bool> OpenHistory(long? entityId, BusinessObjectType entityType)
        {
            // Without a saved entity there is no history to show.
            if (!entityId.HasValue || entityId.Value <= 0) return false;

            _viewParams["InputModel"] = new LocationTagHistoryDialogInputModel { EntityId = entityId.Value, EntityType = entityType };
            await new DialogControl<object>(typeof(LocationTagHistoryDialog)).ShowDialog();
            return true;
        }

        private LocationTagsSectionViewModel CreateSection(ItemReceiptLocationTagSectionModel section, string itemReceiptNumber)
        {
            var panel = new LocationTagsPanelViewModel();
            // Uses IsEnabled from the LoadForItemReceipt call that builds this section.
            panel.Apply(section.Relations, IsEnabled);

            // Item Receipt mode: rows open the Manage dialog for the section's ship orders.
            panel.OpenRowCommand = new AsyncDelegateCommand<LocationTagRowViewModel>(row =>
                OpenManageTag(panel, row?.Id, section.ShipOrderIds, itemReceiptNumber, BusinessObjectType.ItemReceipt));
            panel.AddNewZoneCommand = new AsyncDelegateCommand<object>(_ => OpenManageTag(panel, null, section.ShipOrderIds, itemReceiptNumber, BusinessObjectType.ItemReceipt));
            // History is per sale order, not per item receipt.
            panel.OpenHistoryCommand = new AsyncDelegateCommand<LocationTagRowViewModel>(_ => OpenHistory(section.SaleOrderId, BusinessObjectType.SaleOrder));
            return new LocationTagsSectionViewModel(section.SaleOrderNumber, section.CustomerName, section.ShipOrderNumbers, panel);
        }
    }
}
