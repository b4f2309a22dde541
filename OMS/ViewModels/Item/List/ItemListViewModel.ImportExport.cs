using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.Item.Interfaces;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Models.Shared.Item.Item;
using DevExpress.XtraPrinting;
using DevExpress.Data;
using OMS.Models.Shared.Settings;
using OMS.Domain.Models.Schedule.Common.Interfaces;

namespace OMS.ViewModels.Item.List
{
    public partial class ItemListViewModel :
        ListViewModel<ItemListModel, ItemFilter, ItemListModel>,
        IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent
    {
        private bool _showSelectedOnly;

        /// <summary>
        /// The selected-only view: when true the grid shows only the checked rows.
        /// </summary>
        public bool ShowSelectedOnly { get => _showSelectedOnly; set => SetProperty(() => ShowSelectedOnly, ref _showSelectedOnly, value); }

        #region Selection Methods

        /// <summary>
        /// Marks only the row the grid cursor is on, after clearing every other selection. Nothing
        /// changes when no row is current, so an existing selection is left alone.
        /// </summary>
        public void SelectOnlyCurrentRecord()
        {
            if (SelectedModel is { } selectedItem)
            {
                // Clearing must come first, or the current row would be reset along with the rest
                // by the loop.
                SetSelectionForAll(false);

                selectedItem.SetSelection(true);

                // Turns off the selected-only view so the list isn't narrowed to the one row just
                // picked.
                ShowSelectedOnly = false;
            }
        }

        /// <summary>
        /// Selects every row currently loaded in Models, not rows on other pages.
        /// </summary>
        public void SelectAllPageRecords()
        {
            SetSelectionForAll(true);

            // Only a definite true counts; a null (indeterminate) header checkbox keeps the
            // selected-only view as it is.
            if (SelectAll == true)
                ShowSelectedOnly = false;
        }

        /// <summary>
        /// Clears the selection on every row currently loaded in Models.
        /// </summary>
        public void DeselectAllPageRecords()
        {
            SetSelectionForAll(false);

            // Mirrors SelectAllPageRecords: the view is reset only when the header checkbox is
            // definitely false, since the selected-only view would otherwise show an empty list.
            if (SelectAll == false)
                ShowSelectedOnly = false;
        }

        /// <summary>
        /// Sets the check mark of every row loaded in Items; the rows raise Selected, which keeps
        /// SelectedItems and SelectAll in step.
        /// </summary>
        private void SetSelectionForAll(bool value)
        {
            foreach (var item in Items)
            {
                item.Selected = value;
            }
        }

        #endregion

        #region Import
        /// <summary>
        /// Starts a create-or-update import. The four import entry points differ only in the import
        /// type and dictionary type they pass. As async void handlers, an exception thrown after an
        /// await cannot be caught by the caller.
        /// </summary>
        public async void ChooseFieldsToImportInviter()
        {
            // Despite its name, a true result means the import may go ahead; a false result
            // returns without opening the field chooser.
            if (!await IsUnableToImportItemsAfterMultiEditAsync())
            {
                return;
            }

            await StartToChooseFieldsToImportAsync((int)ImportType.CreateUpdate);
        }

        /// <summary>
        /// Starts an import that only updates items.
        /// </summary>
        public async void ChooseFieldsToImportInviterForUpdate()
        {
            if (!await IsUnableToImportItemsAfterMultiEditAsync())
            {
                return;
            }

            await StartToChooseFieldsToImportAsync((int)ImportType.OnlyUpdate);
        }

        /// <summary>
        /// Starts a create-or-update import scoped to the Kit dynamic dictionary.
        /// </summary>
        public async void ChooseFieldsToImportForKits()
        {
            if (!await IsUnableToImportItemsAfterMultiEditAsync())
            {
                return;
            }

            await StartToChooseFieldsToImportAsync((int)ImportType.CreateUpdate, DynamicDictionaryType.Kit);
        }

        /// <summary>
        /// Starts a create-or-update import scoped to the Ingredient dynamic dictionary.
        /// </summary>
        public async void ChooseFieldsToImportForIngredients()
        {
            if (!await IsUnableToImportItemsAfterMultiEditAsync())
            {
                return;
            }

            await StartToChooseFieldsToImportAsync((int)ImportType.CreateUpdate, DynamicDictionaryType.Ingredient);
        }
        #endregion

        /// <summary>
        /// Whether an import may start: not while the multi-edit (bulk items update) panel is open,
        /// whose rows the import would change under it; the user is told to close it first. True
        /// when the import may go ahead.
        /// </summary>
        private Task<bool> IsUnableToImportItemsAfterMultiEditAsync()
        {
            if (BulkItemsUpdatePanelViewModel?.IsVisiblePanel == true)
            {
                _messageDialog.Show("Close the multi edit of items before importing items.", OMS.Shared.Common.Enums.MessageType.Warning);
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Asks for the item file in the upload dialog (where the fields of the file are matched;
        /// with a dynamic dictionary type, that dictionary's fields are offered too) and shows the
        /// parsed rows in the items upload panel, where the chosen rows are created or linked to
        /// existing items. The import type is named in the dialog.
        /// </summary>
        private async Task StartToChooseFieldsToImportAsync(int importType, DynamicDictionaryType? dictionaryType = null)
        {
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null;
            if (dictionaryType.HasValue)
            {
                dynamicDictionaries = await _dynamicDictionaryService.GetByTypes(dictionaryType.Value);
            }

            var result = await _excelHelper.UploadFile<ItemInfo>(OMS.Shared.Common.Enums.ExcelUploadObjectType.Item,
                additionalMessage: OMS.Shared.Common.Helpers.AttributeHelper.GetDisplayName((ImportType)importType, typeof(ImportType)),
                dynamicDictionaries: dynamicDictionaries);

            // A cancelled dialog or an unreadable file leaves the panel closed.
            if (result?.Result == null)
            {
                return;
            }

            ViewParams["InputModel"] = result;
            ItemsUploadPanelViewModel.Show(new CreateNewObjectResult<OMS.Models.Shared.Item.SellingItem.SellingItemModel, ItemInfo>());
        }

        /// <summary>
        /// An export of the selected items needs at least one of them and the item export
        /// permission (or an admin's verification).
        /// </summary>
        private Task<bool> CheckExportPermissionAsync(int selectedCount)
        {
            if (selectedCount == 0)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemMustBeSelected);
                return Task.FromResult(false);
            }

            return Task.FromResult(_checkAdminVerificationManager.CanExport(OMS.Shared.Common.Enums.UserRoles.CanExportItems));
        }

        /// <summary>
        /// Whether exports show the item images: the company setting that shows them on PDF and
        /// Excel files.
        /// </summary>
        private async Task<bool> GetIsExportShowImagesBehaviorEnabledAsync()
        {
            var settings = await _companySettingsProvider.Get();
            return settings?.ShowItemImageOnPdfExcel == true;
        }

        #region Export

        /// <summary>
        /// Exports the selected items to Excel after a permission check sized by how many items are
        /// selected.
        /// </summary>
        private async Task ExportSelectedAsyncInternal()
        {
            // Selected rows without an Id are left out, so the count passed to the permission
            // check can be lower than the number of ticked rows. With 5 ticked rows and 1 unsaved,
            // the count is 4.
            List<long> selectedItemIds = Items
                .Where(x => x.Selected)
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToList();

            bool permission = await CheckExportPermissionAsync(selectedItemIds.Count);

            // A refused permission ends the export before the image setting is read.
            if (!permission)
            {
                return;
            }

            var showImages = await GetIsExportShowImagesBehaviorEnabledAsync();

            // The ids gathered above are used only for the permission count and are not passed
            // here.
            await ExportSelectedAsync(showImages, reportType: ReportExportType.Excel);
        }

        #endregion
    }
}
