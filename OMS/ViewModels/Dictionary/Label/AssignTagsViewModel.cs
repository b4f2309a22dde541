/*
 * Adds or removes one chosen set of labels across several business objects at once. The view
 * params give the object ids and their type. InitializeInternal loads all labels to pick from,
 * plus the current target objects, and the selected-labels collection drives whether both commands
 * are enabled. Save and DeleteAsync each reload the targets from the service just before changing
 * them, then append or strip the selected labels, save every target back and close the window as
 * not cancelled. Both commands require at least one selected label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.Label;

public partial class AssignTagsViewModel : EditViewModel
{
    #region Constructors

    private readonly LabelService _labelService;
    /// <summary>
    /// Starts as an empty list, so it is non-null before InitializeInternal replaces it with the
    /// loaded targets.
    /// </summary>
    private IList<TargetLabelObjectDto> _targetObjects;
    private IList<long> _orderIds;
    private BusinessObjectType _orderType;
    /// <summary>
    /// All labels from the service, offered for picking; set in InitializeInternal.
    /// </summary>
    private List<LabelDto> _labels;
    private ObservableRangeCollection<LabelDto> _selectedLabels;

    public AssignTagsViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        LabelService labelService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _labelService = labelService;
        _targetObjects = new List<TargetLabelObjectDto>();
    }

    #endregion

    #region Properties

    public virtual AsyncDelegateCommand<BaseChildControl> DeleteCommand
    {
        get
        {
            // Bound to DeleteAsync and enabled by CanDelete, which re-evaluates whenever
            // SelectedLabels changes.
            return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteCommand, DeleteAsync, CanDelete);
        }
    }

    public List<LabelDto> Labels => _labels;

    public ObservableRangeCollection<LabelDto> SelectedLabels => _selectedLabels;

    /// <summary>
    /// Appends every selected label to one target's label list; Save applies it to each target in
    /// turn.
    /// </summary>
    private void TargetObject(TargetLabelObjectDto targetObject)
    {
        targetObject.Labels.AddRange(SelectedLabels);
    }

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        // "Ids" and "OrderType" identify the objects being tagged; every call to GetTargetObjects
        // passes both values.
        var ids = ViewParams.Get<IList<long>>("Ids");
        _orderIds = ids;
        var businessObjectType = ViewParams.Get<BusinessObjectType>("OrderType");
        _orderType = businessObjectType;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        var labels = await _labelService.GetAll();
        // Copied into a List that backs the Labels property.
        _labels = new List<LabelDto>(labels);
        // The grid adds the picked tags to this list; each pick re-checks Save and Delete.
        _selectedLabels = new ObservableRangeCollection<LabelDto>();
        _selectedLabels.CollectionChanged += (_, _) => RaiseCanExecuteChanged();
        // This is the state when the window opens; Save and Delete fetch it again, so edits made
        // elsewhere meanwhile are kept.
        var targetObjects = await _labelService.GetTargetObjects(_orderIds, _orderType);
        _targetObjects = targetObjects;

        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Reloaded so the labels are applied to the current server state rather than to what was
        // loaded when the window opened.
        var targetObjects = await _labelService.GetTargetObjects(_orderIds, _orderType);
        _targetObjects = targetObjects;

        _targetObjects.ForEach(targetObject => TargetObject(targetObject));
        await _labelService.SaveTargetObjects(_targetObjects);
        // IsCancel is false, so the caller sees the window as committed.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false });

        return true;
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save needs both the base conditions and at least one picked label.
        return base.CanSave(window) && HasSelectedLabels();
    }

    /// <summary>
    /// Removes the selected labels from freshly loaded targets, stores those targets and closes,
    /// as Save does.
    /// </summary>
    private async Task<bool> DeleteAsync(BaseChildControl window)
    {
        var targetObjects = await _labelService.GetTargetObjects(_orderIds, _orderType);
        _targetObjects = targetObjects;

        _targetObjects.ForEach(targetObject =>
        {
            SelectedLabels.ForEach(selectedLabel =>
            {
                // Labels are matched by Id because the selected and target lists come from
                // separate loads. For example, if the picked Id is 5 and a target holds 3 and 5,
                // it is left with 3; a target without 5 is skipped.
                var targetLabel = targetObject.Labels.FirstOrDefault(targetLabel => targetLabel.Id == selectedLabel.Id);

                if (targetLabel is not null)
                {
                    targetObject.Labels.Remove(targetLabel);
                }
            });
        });

        await _labelService.SaveTargetObjects(_targetObjects);
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false });

        return true;
    }

    private bool CanDelete(BaseChildControl window)
    {
        return HasSelectedLabels();
    }

    /// <summary>
    /// The null check covers calls made before InitializeInternal creates the collection.
    /// </summary>
    private bool HasSelectedLabels() => SelectedLabels is not null && SelectedLabels.Count > 0;

    #endregion
}
