/*
 * Imports lot serial numbers from an Excel file for an item receipt view model. Calls must follow
 * this order: SetViewModel, then UploadAsync, then SaveAsync, then CleanCache. UploadAsync parses
 * the file and rejects more than 20000 rows. It validates the rows through SerialCatalogService
 * and either shows an import error dialog or attaches the file to the view model and caches the
 * parsed result. SaveAsync bulk-saves the cached rows against the receipt's id and number.
 * HasValues reports whether a cached result exists.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.ItemReceipt.Edit.Managers
{
	public class UploadSerialNumbersManager
	{
		private readonly IExcelHelper m_excelHelper;
		private readonly MessageDialog m_messageDialog;
		private readonly NavigationExplorer m_navigationExplorer;
		private readonly SerialCatalogService m_serialCatalogService;
		private readonly ViewParams m_viewParams;
		/// <summary>
		/// Null until an upload passes validation; CleanCache resets it.
		/// </summary>
		private ParseExcelResultModel<SerialNumberCatalogExcelInfo>? m_cachedResult;
		private WeakReferenceEx<ItemReceiptViewModel> m_vm;

		public UploadSerialNumbersManager(
			IExcelHelper excelHelper, 
			MessageDialog messageDialog,
			NavigationExplorer navigationExplorer,
			SerialCatalogService serialCatalogService,
			ViewParams viewParams)
		{
			m_excelHelper = excelHelper;
			m_messageDialog = messageDialog;
			m_navigationExplorer = navigationExplorer;
			m_serialCatalogService = serialCatalogService;
			m_viewParams = viewParams;
		}

		/// <summary>
		/// Must run before UploadAsync or SaveAsync, because both dereference m_vm.
		/// </summary>
		public void SetViewModel(ItemReceiptViewModel vm)
		{
			m_vm = new(vm);
		}

		public bool HasValues()
		{
			return m_cachedResult is not null;
		}

		public async Task UploadAsync()
		{
			if (m_vm.Target is null)
			{
				throw new System.InvalidOperationException(
					$"Impossible to upload serial numbers without ViewModel");
			}
			
			var result = await m_excelHelper.UploadFile<SerialNumberCatalogExcelInfo>(ExcelUploadObjectType.LotSerialNumberCatalog);

			// A cancelled or unparsed upload returns here and leaves any earlier cache untouched.
			if (result?.Result is null)
			{
				return;
			}

			// 20001 rows are refused with a warning showing 20000; exactly 20000 rows pass.
			if (result.Result.Count > 20000)
			{
				m_messageDialog.Show(string.Format(OMS.Resources.Dictionary.FileIsToBigError, 20000), MessageType.Warning);
				return;
			}

			var items = result.Result.ToList();
			var validationResult = await m_serialCatalogService.Validate(items);

			// One row with errors rejects the whole file, so nothing is attached or cached. The
			// dialog reads its model from the shared ViewParams "InputModel" entry, which is why
			// that entry is set first.
			if (validationResult.Any(x => x.HasErrors))
			{
				var inputModel = new ImportMessageModel
				{
					Type = ExcelUploadObjectType.LotSerialNumberCatalog,
					ErrorMessage = OMS.Resources.Dictionary.m_ImportItemsErrorMessage,
					BaseErrorMessage = OMS.Resources.Dictionary.m_BaseImportItemsErrorMessage,
					ImportResult = validationResult
				};
				m_viewParams["InputModel"] = inputModel;
				m_navigationExplorer.ShowImportMessageDialog();
				return;
			}
			
			// The file is attached before caching, so the cache is set only once attaching
			// succeeds.
			await m_vm.Target.AttachFilesList.AttachFile(result.FileName, AttachmentDocumentType.Action);
			
			// Replaces any earlier cached result.
			m_cachedResult = result;
		}

		public async Task SaveAsync()
		{
			if (m_vm.Target is null)
			{
				throw new System.InvalidOperationException(
					$"Impossible to upload serial numbers without ViewModel");
			}
			
			// The bulk save is keyed on the receipt id, so an unsaved receipt is refused.
			if (m_vm.Target.Model.Id is null)
			{
				throw new System.InvalidOperationException(
					$"Order should be saved before applying serial numbers");
			}

			var number = m_vm.Target.Model.Number;
			var id = m_vm.Target.Model.Id;
			// Reads m_cachedResult without a check, so HasValues should be true first. Every "-D"
			// is removed from the number, so "IR-7-D" becomes "IR-7".
			await m_serialCatalogService.BulkSave(
				m_cachedResult.Result, 
				new(id, number.Replace("-D", string.Empty), BusinessObjectType.ItemReceipt));
		}

		public void CleanCache()
		{
			m_cachedResult = null;
		}
	}
}
