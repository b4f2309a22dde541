/*
 * View model for a dialog that collects acknowledgement text, a confirmation number, an expected
 * date and attached files, then hands them back to the caller when the window closes.
 * InitViewParamsInternal copies the navigation input into backing fields, and InitializeInternal
 * then creates the attachment list that AttachFile, DeleteFile, Save and Reject all rely on. Save
 * and Reject persist nothing; both close the window with an AcknowledgementEditResultModel that
 * differs only in IsReject. A paged reason search fills Reasons, filtered by the business object
 * type supplied in the input.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using NLog;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Managers.Email;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ApprovalReason;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Orders
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Implements IAttachFile but keeps attachments only in memory; the chosen files leave this
    /// class as FileModel entries in the close result.
    /// </summary>
    public class AcknowledgementEditViewModel : EditViewModel, IAttachFile
    {
        private string _text;
        private string _confirmationNumber;
        private string _label;
        private bool _textNotRequired;
        private BusinessObjectType _businessObjectType;
        private string _saveButtonText;
        private string _rejectButtonText;
        private bool _canReject;
        private DateTime? _expectedDate;
        private bool _expectedDateNotRequired;
        private readonly MessageDialog _messageDialog;
        private readonly ApprovalReasonService _approvalReasonService;

        /// <summary>
        /// Byte limit passed to FileHelperEx.CheckFilesSize for each picked file; a file that fails
        /// the check is refused with the 25 Mb warning.
        /// </summary>
        private const int MaxFileSize = 25000000;
        private ObservableRangeCollection<AttachFileViewModel> _attachmentFiles;
        private ObservableRangeCollection<NameDescriptionDto> _reasons;
        private NameDescriptionDto _selectedReason;

        public AcknowledgementEditViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            MessageDialog messageDialog,
            ApprovalReasonService approvalReasonService) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _approvalReasonService = approvalReasonService;
        }

        public SimpleAsyncDelegateCommand AttachNewFileCommand =>
            GetAsyncCommand(() => AttachNewFileCommand, AttachNewFile);

        public DelegateCommand DeleteFileCommand => GetCommand<AttachFileViewModel>(() => DeleteFileCommand, DeleteFile);

        /// <summary>
        /// The command parameter is the dialog control, which Reject needs so it can close that
        /// window.
        /// </summary>
        public DelegateCommand RejectCommand => GetCommand<BaseChildControl>(() => RejectCommand, Reject);

        public AsyncDelegateCommand<SearchFilterModel> SearchReasonsByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchReasonsByNameCommand, SearchReasonsByName);

        /// <summary>
        /// The text is required unless TextNotRequired is true.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(TextNotRequired))]
        public string Text { get => _text; set => SetProperty(() => Text, ref _text, value); }

        /// <summary>
        /// Order runs the character check before the length check; the length rule allows 0 to 255
        /// characters, so an empty value passes it.
        /// </summary>
        [AlphanumericWithSpaceAndDashRule(Order = 0)]
        [StringLengthRule(0, 255, Order = 1)]
        public string ConfirmationNumber { get => _confirmationNumber; set => SetProperty(() => ConfirmationNumber, ref _confirmationNumber, value); }

        public string Label => _label;

        public bool TextNotRequired => _textNotRequired;

        public BusinessObjectType BusinessObjectType => _businessObjectType;
        public string SaveButtonText => _saveButtonText;

        public string RejectButtonText => _rejectButtonText;

        public bool CanReject => _canReject;

        /// <summary>
        /// Enforced only when ExpectedDateNotRequired is false, which happens when the input marks
        /// the date as required.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(ExpectedDateNotRequired))]
        public DateTime? ExpectedDate { get => _expectedDate; set => SetProperty(() => ExpectedDate, ref _expectedDate, value); }

        public bool ExpectedDateNotRequired => _expectedDateNotRequired;

        public ObservableRangeCollection<AttachFileViewModel> AttachmentFiles
        {
            get => _attachmentFiles;
            set => SetProperty(ref _attachmentFiles, value);
        }

        public NameDescriptionDto SelectedReason { get => _selectedReason; set => SetProperty(ref _selectedReason, value); }

        public ObservableRangeCollection<NameDescriptionDto> Reasons
        {
            get => _reasons;
            set => SetProperty(ref _reasons, value);
        }

        protected override void InitViewParamsInternal()
        {
            var inputParameter = ViewParams.Get<AcknowledgementEditNavigationModel>("InputParameter");
            // Without input every field keeps its default, so TextNotRequired and
            // ExpectedDateNotRequired are false (both Text and ExpectedDate required) and
            // CanReject is false.
            if (inputParameter is null)
            {
                return;
            }

            // Fields are written directly rather than through SetProperty, so no change
            // notifications fire here. The flags are inverted because the validation attributes
            // switch off on the NotRequired properties: IsTextRequired false gives TextNotRequired
            // true, which disables the RequiredRule on Text.
            _textNotRequired = !inputParameter.IsTextRequired;
            _label = inputParameter.Label;
            _text = inputParameter.Text;
            _businessObjectType = inputParameter.BusinessObjectType;
            _saveButtonText = inputParameter.SaveButtonText;
            _rejectButtonText = inputParameter.RejectButtonText;
            _canReject = inputParameter.CanReject;
            _confirmationNumber = inputParameter.ConfrimationNumber;
            _expectedDate = inputParameter.ExpectedDate;
            _expectedDateNotRequired = !inputParameter.IsExpectedDateRequired;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Must run before any attach, delete, save or reject call, since all of them use
            // AttachmentFiles without a null check.
            AttachmentFiles = new ObservableRangeCollection<AttachFileViewModel>();
            return true;
        }

        /// <summary>
        /// Save is allowed only while validation reports no errors, so required text or date and
        /// the confirmation number rules block it.
        /// </summary>
        protected override bool CanSave(BaseChildControl window) => !base.HasErrors;

        /// <summary>
        /// Returns the entered values and each attachment's FileModel to whoever opened the dialog;
        /// the completed task with true signals the save finished.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new AcknowledgementEditResultModel
                {
                    Text = Text,
                    ConfirmationNumber = ConfirmationNumber,
                    ExpectedDate = ExpectedDate,
                    AttachmentFiles = AttachmentFiles.Select(x => x.Model).ToList()
                }
            });

            return Task.FromResult(true);
        }

        /// <summary>
        /// Sends the same current values as Save, with IsReject set, so the caller also receives
        /// the text and files entered before rejecting. Unlike Save, it is not gated by CanSave.
        /// </summary>
        private void Reject(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new AcknowledgementEditResultModel
                {
                    IsReject = true,
                    Text = Text,
                    ConfirmationNumber = ConfirmationNumber,
                    ExpectedDate = ExpectedDate,
                    AttachmentFiles = AttachmentFiles.Select(x => x.Model).ToList()
                }
            });
        }
        /// <summary>
        /// Checks run in order: blocked extension, then size, then duplicate name, and each failure
        /// shows a message and adds nothing. Duplicates are matched on file name alone, so after
        /// C:\a\x.pdf is added, D:\b\x.pdf is refused.
        /// </summary>
        public async Task AttachFile(string filePath, AttachmentDocumentType attachmentDocumentType = AttachmentDocumentType.Supplier)
        {
            var extension = System.IO.Path.GetExtension(filePath);
            if (EmailManager.NotAllowedFileExtensions.Contains(extension))
            {
                _messageDialog.Show(string.Format(Dictionary.m_SendEmailFileExtensionError, String.Join(", ", EmailManager.NotAllowedFileExtensions)), MessageType.Warning);
                return;
            }
            string fileName = Path.GetFileName(filePath);
            if (!FileHelperEx.CheckFilesSize(MaxFileSize, [filePath]))
            {
                _messageDialog.Show(Dictionary.YouCannotSendFileLargerThan25Mb, MessageType.Warning);
                return;
            }
            if (AttachmentFiles.Count(x => x.FileName == fileName) > 0)
            {
                _messageDialog.Show("File already added", MessageType.Error);
                return;
            }
            
             // Each attachment gets its own resolved and initialized AttachFileViewModel, linked
             // back to this view model through ParentViewModel.
             var vm = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
             await vm.Initialize();

             vm.ParentViewModel = this;
             // The size is read from disk at attach time and the date is stored in UTC.
             vm.Model = new FileModel
              {
                  FilePath = filePath,
                  OriginalFileName = Path.GetFileName(filePath),
                  FileSize = new FileInfo(filePath).Length,
                  Date = DateTime.UtcNow,
                  AttachmentType = attachmentDocumentType,
              };
             AttachmentFiles.Add(vm);
        }
        /// <summary>
        /// Nothing is uploaded here; the attachments go back to the caller in the close result
        /// instead.
        /// </summary>
        public Task UploadAttachedQueue(long sourceId) => Task.CompletedTask;
        
        private async Task AttachNewFile()
        {
            var filePath = FileHelperEx.SelectFile();
            // A null or empty path means no file was chosen, and nothing is attached.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            await AttachFile(filePath);
        }

        private void DeleteFile(AttachFileViewModel file)
        {
            // A null command parameter is ignored rather than passed to Remove.
            if (file == null)
            {
                return;
            }
            AttachmentFiles.Remove(file);
        }
        
        private async Task<bool> SearchReasonsByName(SearchFilterModel filter)
        {
            // PurchaseOrder sets only UseWithPurchaseOrder and SaleOrder sets only
            // UseWithSaleOrder; any other business object type leaves both flags false.
            var purchaseOrderReasonFilter = new ApprovalReasonFilter
            {
                Name = filter.Search,
                UseWithPurchaseOrder = _businessObjectType == BusinessObjectType.PurchaseOrder,
                UseWithSaleOrder = _businessObjectType == BusinessObjectType.SaleOrder,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var suppliersList = await _approvalReasonService.Search(purchaseOrderReasonFilter);

            // Skip 0 starts a new search and replaces the list. A later page, for example Skip 20
            // and Take 20, is appended to the reasons already shown.
            if (filter.Skip == 0)
            {
                Reasons = new ObservableRangeCollection<NameDescriptionDto>(suppliersList);
            }
            else
            {
                Reasons.AddRange(suppliersList);
            }

            // A true result means the page held rows. An empty page returns false, which tells the
            // caller there is nothing more to load.
            return suppliersList.Any();
        }
    }
}
