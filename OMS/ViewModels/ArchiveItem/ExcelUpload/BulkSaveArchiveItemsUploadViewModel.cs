/*
 * Runs a confirmed bulk create/update of archive items from an Excel upload, in batches, showing
 * progress and offering a stop command. The rows and an action identifier come from view
 * parameters, and rows whose names differ only by letter case count and save as one item. Save
 * asks for confirmation, marks the view as processing and starts SaveInternal without awaiting it,
 * so the command returns at once while batches run. StopAction sets the progress model's status to
 * ForceExit, which the batch loop checks before each batch, and the end of the run sets Completed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Client.Data.Core;
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.ArchiveItem.CreateNewArchiveItem.Params;
using OMS.Models.Shared.ExcelModels;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ArchiveItem.ExcelUpload;
using Dictionary = OMS.Resources.Dictionary;

public class BulkSaveArchiveItemsUploadViewModel : EditViewModel
{
    private readonly MessageDialog _messageDialog;
    private readonly ArchiveItemService _archiveItemService;
    protected Guid ActionIdentifier { get; set; }
    protected BulkActionProgressModel ActionProgressModel { get; set; }
    protected IList<ArchiveItemInfo> InputModel { get; set; }
    private long _completedItemsCount;
    public long CompletedItemsCount { get => _completedItemsCount; private set => SetProperty(() => CompletedItemsCount, ref _completedItemsCount, value); }
    private long _allItemsCount;
    public long AllItemsCount { get => _allItemsCount; private set => SetProperty(() => AllItemsCount, ref _allItemsCount, value); }

    private bool _processing;
    public bool Processing => _processing;

    private bool _completed;
    public bool Completed => _completed;

    private string _progressMessage;
    public string ProgressMessage { get => _progressMessage; private set => SetProperty(() => ProgressMessage, ref _progressMessage, value); }

    public DelegateCommand StopActionCommand => GetCommand(() => StopActionCommand, StopAction, CanStopAction);
    public BulkSaveArchiveItemsUploadViewModel(IValidationManager validationManager, 
                                               ViewParams viewParams, 
                                               NavigationManager navigationManager, 
                                               Messenger messenger, 
                                               MessageDialog messageDialog, 
                                               ArchiveItemService archiveItemService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _messageDialog = messageDialog;
        _archiveItemService = archiveItemService;
    }

    protected override void InitViewParamsInternal()
    {
        InputModel = ViewParams.Get<IList<ArchiveItemInfo>>("InputModel");
        ActionIdentifier = ViewParams.Get<Guid>("InputParameter");
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Saving is offered only before a run starts: not while processing, not after completion
        // or cancellation, and not for an empty upload.
        return !Processing && AllItemsCount > 0 && !Completed;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Names are counted case-insensitively, so rows named "Box", "box" and "Lid" give 2. The
        // field is set directly, with no change notification, and a count of zero keeps CanSave
        // false.
        _allItemsCount = InputModel.GroupBy(x => x.Name.ToLower()).Count();

        return true;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        ProgressMessage = "Preparing data";
        _processing = true;
        SaveInternal().Forget();

        return Task.FromResult(true);
    }

    private async Task SaveInternal()
    {
        // DistinctBy keeps the first row for each lowered name, so later duplicates are never sent
        // and the GroupBy counts below equal objects.Count.
        var objects = InputModel.DistinctBy(x => x.Name.ToLower()).ToList();
        ActionProgressModel = new BulkActionProgressModel
        {
            OrderType = BusinessObjectType.ArchiveItem,
            AllTransactionCount = objects.GroupBy(x => x.Name.ToLower()).Count(),
            BulkActionType = BulkBackgroundActionType.BulkCreateUpdateArchiveItems,
            Status = BulkBackgroundActionStatus.Loading
        };
        AllItemsCount = objects.GroupBy(x => x.Name.ToLower()).Count();
        CompletedItemsCount = 0;
        var forceExit = false;

        string errors = null;
        try
        {
            // Rows are sent in slices of DataConstants.ImportSaveBatchSize. For example, with a
            // size of 100 and 250 rows, the loop sends rows 0–99, then 100–199, then the last 50.
            for (var i = 0; i < objects.Count; i += DataConstants.ImportSaveBatchSize)
            {
                // A stop takes effect only here, between batches. A batch already sent is awaited
                // to its end, and its saved items still count.
                if (ActionProgressModel?.Status == BulkBackgroundActionStatus.ForceExit)
                {
                    forceExit = true;
                    break;
                }
                var notOpenedTransactions = objects.Skip(i).Take(DataConstants.ImportSaveBatchSize).ToList();

                var response = await _archiveItemService.BulkCreate(new BulkCreateArchiveItemsProgressBarModel
                {
                    Items = notOpenedTransactions
                });

                // Progress counts the ids reported as saved, not the rows sent, so a partly saved
                // batch leaves the final count below AllItemsCount.
                CompletedItemsCount += response?.SavedArchiveItemIds?.Count ?? 0;
                ProgressMessage = $"Bulk create/update archive items: {_completedItemsCount} of {_allItemsCount}";

                // A failed response ends the run with its failure reason. A null response adds
                // nothing, and the loop goes on to the next batch.
                if (response is { Success: false })
                {
                    errors = response.FailureReason;
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            errors = ex.Message;
        }
        finally
        {
            // Cancellation takes priority over any error in the final message. Without an error, a
            // saved count short of the total is reported as items not imported.
            if (forceExit)
            {
                ProgressMessage = "Canceled";
            }
            else
            {
                if (errors != null)
                    ProgressMessage = $"Import stopped after {_completedItemsCount} of {_allItemsCount} items. {errors}";
                else
                    ProgressMessage = _completedItemsCount == _allItemsCount
                        ? @"Operation Completed"
                        : $"Imported {_completedItemsCount} of {_allItemsCount}. Some items were not imported - see the log for details.";
            }

            _completed = true;
        }
    }

    private void StopAction()
    {
        if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return;
        }
        // Only the status changes here, and SaveInternal sees it before its next batch. Setting
        // _completed at once disables this command even while a batch is still running.
        ActionProgressModel.Status = BulkBackgroundActionStatus.ForceExit;

        _completed = true;
    }

    private bool CanStopAction()
    {
        return !_completed && _processing;
    }
}
