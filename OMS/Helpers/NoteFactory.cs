/*
 * Keeps the note list for one business object and saves notes through the note service. Callers
 * set the object type and id, by SetReferenceType and SetId or by LoadNotes, before loading or
 * adding notes. While there is no id, added notes stay unsaved in the list; once the object has an
 * id, SaveUnattachedNotes writes them. With an id, each note is saved at once and placed at the
 * top of the list.
 */
using OMS.Core.Base.Security;
using OMS.Domain.Models.Note;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using System.Globalization;

namespace OMS.Helpers;

public class NoteFactory
{
    private readonly long _userId;
    private readonly string _userName;

    private BusinessObjectType _type;
    private readonly NoteService _noteService;
    private readonly TimeZoneHelper _timeZoneHelper;

    /// <summary>
    /// Newest first, since both add paths insert at index 0.
    /// </summary>
    public ObservableRangeCollection<NoteShortModel> NoteList;

    public long? Id { get; private set; }

    /// <summary>
    /// Notes are written under the signed-in user, who is read once, when the view model that
    /// shows the notes is created.
    /// </summary>
    public NoteFactory(NoteService noteService, TimeZoneHelper timeZoneHelper, SecurityManager securityManager)
    {
        _noteService = noteService;
        _timeZoneHelper = timeZoneHelper;
        // Needs a signed-in user with an id, because reading Value on a null id throws.
        _userId = securityManager.CurrentUser.Id.Value;
        _userName = securityManager.CurrentUser.FullName;
        NoteList = new ObservableRangeCollection<NoteShortModel>();
    }

    public void SetId(long? id)
    {
        Id = id;
    }

    public void SetReferenceType(BusinessObjectType type)
    {
        _type = type;
    }

    public async Task<NoteShortModel> LoadDefault()
    {
        if (!Id.HasValue)
        {
            return new NoteShortModel
            {
                Default = true
            };
        }

        return await _noteService.LoadDefault(Id.Value, _type);
    }

    /// <summary>
    /// Returns to the caller before the server save finishes; the saved note appears in the list
    /// only after the save completes.
    /// </summary>
    public async void AddNote(string note)
    {
        if (!Id.HasValue)
        {
            // Unsaved notes get a display date in local time, written as month/day/year with a
            // 12-hour clock.
            var now = _timeZoneHelper.GetLocalTime(DateTime.UtcNow);

            NoteList.Insert(
                0,
                new NoteShortModel
                {
                    Id = null,
                    FullName = _userName,
                    Text = note,
                    CreateDate = now.ToString("MM/dd/yyyy, hh:mm tt", CultureInfo.InvariantCulture)
                });

            return;
        }

        var createNote = await _noteService.Save(new NoteModel
        {
            Text = note,
            EntityType = _type,
            UserId = _userId,
            EntityId = Id.Value,
            CreateDate = _timeZoneHelper.GetLocalTime(DateTime.UtcNow)
        });

        NoteList.Insert(0, createNote);
    }

    /// <summary>
    /// A saved note is deleted on the server; an unsaved one (no Id yet) only leaves the list.
    /// </summary>
    public async void DeleteNote(NoteShortModel note)
    {
        if (note.Id.HasValue)
        {
            await _noteService.Delete(note.Id.Value);
        }

        NoteList.Remove(note);
    }

    public async Task<List<NoteShortModel>> Load()
    {
        if (!Id.HasValue)
        {
            return [];
        }

        return await _noteService.Load(Id.Value, _type);
    }

    /// <summary>
    /// Points the factory at the given object and loads its notes; none without an id.
    /// </summary>
    public async Task<List<NoteShortModel>> LoadNotes(BusinessObjectType type, long? id)
    {
        SetReferenceType(type);
        SetId(id);
        return await Load();
    }

    public async Task SaveDefaultNote(NoteShortModel model, long? id)
    {
        // The given id replaces the current one before saving and must not be null, since Id.Value
        // is read.
        Id = id;
        model.Default = true;

        await _noteService.Save(new NoteModel
        {
            Text = model.Text,
            Default = model.Default,
            EntityType = _type,
            UserId = _userId,
            EntityId = Id.Value,
            Id = model.Id
        });
    }

    public async Task SaveUnattachedNotes(long? id)
    {
        Id = id;

        // Only notes with no id are sent; the list entries themselves are left unchanged.
        foreach (var note in NoteList)
        {
            if (!note.Id.HasValue)
            {
                await _noteService.Save(new NoteModel
                {
                    Text = note.Text,
                    EntityType = _type,
                    UserId = _userId,
                    EntityId = Id.Value,
                });
            }
        }
    }
}
