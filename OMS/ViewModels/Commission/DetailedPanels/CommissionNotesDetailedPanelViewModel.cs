/*
 * Shows the notes and logs of one commission entity and lets the user add a note to it. InitData
 * stores the entity id, type and callback from the panel model, then loads both lists through the
 * note service. Adding a note posts the text, clears the input, reloads both lists and then runs
 * the callback. ClearDataInternal resets the lists to empty and drops the id, which keeps the add
 * command disabled until InitData runs again.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Extensions;
using OMS.Models.Shared.Notes;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Commission.DetailedPanels;

public class CommissionNotesDetailedPanelViewModel : DetailedPanelViewModel<CommissionNotesPanelModel>
{
    private readonly NoteService _noteService;

    private IList<OrderNoteDto> _notes;
    private IList<OrderNoteDto> _logs;
    private string _newNoteText;

    private long? _entityId;
    private BusinessObjectType _entityType;
    private Action _onNoteAddedCallback;

    public CommissionNotesDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        NoteService noteService
        )
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _noteService = noteService;
    }
    /// <summary>
    /// Enabled only while CanAddNote holds: the text has a non-whitespace character and an entity
    /// id is set.
    /// </summary>
    public SimpleAsyncDelegateCommand AddNoteCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddNoteCommand, AddNoteAsync, CanAddNote);

    public IList<OrderNoteDto> Notes
    {
        get => _notes;
        set => SetProperty(ref _notes, value);
    }
    public IList<OrderNoteDto> Logs
    {
        get => _logs;
        set => SetProperty(ref _logs, value);
    }
    public string NewNoteText
    {
        get => _newNoteText;
        set => SetProperty(ref _newNoteText, value);
    }

    #region Overrides

    /// <summary>
    /// The id, type and callback are stored before loading because LoadNotes and AddNoteAsync read
    /// them from the fields, not from the parameter.
    /// </summary>
    protected override async void InitData(CommissionNotesPanelModel param)
    {
        _entityId = param.EntityId;
        _entityType = param.EntityType;
        _onNoteAddedCallback = param.OnNoteAdded;

        await LoadNotes();
    }
    protected override void ClearDataInternal()
    {
        Notes = new List<OrderNoteDto>();
        Logs = new List<OrderNoteDto>();
        NewNoteText = null;

        _entityId = null;
        _onNoteAddedCallback = null;
    }

    #endregion

    private async Task LoadNotes()
    {
        // Needs _entityId to be set, since Value on an empty nullable throws; both lists come back
        // in one response and replace the bound collections.
        var response=await _noteService.GetCommissionNotes(_entityId.Value,_entityType);
        Notes=response.Notes;
        Logs=response.Logs;
    }


    private bool CanAddNote()
        => !string.IsNullOrWhiteSpace(NewNoteText) && _entityId.HasValue;

    private async Task AddNoteAsync()
    {
        var result = await _noteService.AddCommissionNoteToEntity(_entityId.Value, _entityType, NewNoteText);
        // The input is cleared before the reload, so it is already empty while the new lists
        // arrive.
        NewNoteText = null;

        await LoadNotes();

        // Runs after the reload, so the owner is told only once Notes and Logs include the new
        // note; a null callback is skipped.
        _onNoteAddedCallback?.Invoke();
    }
}
