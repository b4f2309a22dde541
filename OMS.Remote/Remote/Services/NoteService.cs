/*
 * Client-side note operations. Each method sends one request through the injected HttpApiClient,
 * whose root segments are set to "Note" in the constructor, and names the action either as a
 * string or with nameof. General notes travel as NoteDto and are converted to and from
 * NoteShortModel by NoteMapper. Order notes are wrapped in a TargetNotesDto built with
 * OrderNoteMapper. The single order-note Save goes through SaveForOrder with removeOther false, so
 * it adds or updates one note and leaves the others on the order alone.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.Notes;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NoteModel = OMS.Domain.Models.Note.NoteModel;

namespace OMS.Remote.Services
{
    public class NoteService
    {
        private readonly NoteMapper _noteMapper;
        private readonly OrderNoteMapper _orderNoteMapper;
        private readonly HttpApiClient _httpClient;

        public NoteService(NoteMapper noteMapper, HttpApiClient httpClient, OrderNoteMapper orderNoteMapper)
        {
            _noteMapper = noteMapper;
            _httpClient = httpClient;
            _orderNoteMapper = orderNoteMapper;
            // This is set once, before any request, and every action name used below is sent with
            // these root segments.
            _httpClient.SetRootSegments("Note");
        }

        public async Task<List<NoteShortModel>> Load(long entityId, BusinessObjectType type)
        {
            // A two-argument call such as Load(id, type) binds to this overload, because C#
            // prefers the candidate that needs no default for an optional parameter. Each item in
            // the reply list is mapped into a short model.
            return (await _httpClient.GetList<object, NoteDto>("Load", new { entityId, type })).List.ToList().Select(_noteMapper.Map).ToList();
        }

        public async Task<List<OrderNoteDto>> Load(long entityId, BusinessObjectType entityType, NoteReferenceType? noteReferenceType = null)
        {
            // The DTOs are returned unmapped. To reach this action with no reference type, pass
            // the third argument explicitly, as in Load(id, type, null).
            return (await _httpClient.GetList<object, OrderNoteDto>("LoadByNoteReferenceType", new { entityId, entityType, noteReferenceType })).List.ToList();
        }

        public async Task<CommissionNotesDto> GetCommissionNotes(long entityId, BusinessObjectType entityType)
        {
            // nameof ties the action name to the method name, so renaming this method changes the
            // action that is requested.
            return await _httpClient.Get<object, CommissionNotesDto>(nameof(GetCommissionNotes), new { entityId, entityType });
        }

        public async Task<bool> AddCommissionNoteToEntity(long entityId, BusinessObjectType entityType, string text)
        {
            // The same nameof rule applies here, and the bool reply tells whether the note was
            // added.
            return await _httpClient.Post<object, bool>(nameof(AddCommissionNoteToEntity), new { entityId, entityType, text });
        }

        public async Task<NoteShortModel> LoadDefault(long entityId, BusinessObjectType type)
        {
            var note = await _httpClient.Get<object, NoteDto>("LoadDefault", new { entityId, type });
            // A missing default note is replaced by an empty one flagged Default, so the mapper
            // always gets a note and the caller never receives null.
            if (note is null)
            {
                note = new NoteDto { Default = true };
            }
            return _noteMapper.Map(note);
        }

        public async Task<NoteShortModel> Save(NoteModel model)
        {
            // The domain NoteModel (the alias above) is mapped to the shared NoteModel for the
            // request, and the saved NoteDto in the reply is mapped back to a short model.
            var dto = await _httpClient.Post<OMS.Models.Shared.Notes.NoteModel, NoteDto>("Save", _noteMapper.Map(model));
            return _noteMapper.Map(dto);
        }

        /// <summary>
        /// A null note list is sent as an empty list. With removeOther left true, the server is
        /// told to drop notes on the target that are not in this list.
        /// </summary>
        /// <summary>
        /// Saves one order note on the order of the given type and id; the other notes of the order
        /// are kept.
        /// </summary>
        public Task<bool> Save(OrderNoteModel note, long businessObjectType, long entityId)
        {
            // The long type code is cast to BusinessObjectType without checking that it names a
            // member, and the note becomes the only item in the target's collection.
            return SaveForOrder(new TargetNoteModel
            {
                Id = entityId,
                Notes = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel> { note }
            }, (BusinessObjectType)businessObjectType, removeOther: false);
        }

        public async Task<bool> SaveForOrder(TargetNoteModel model, BusinessObjectType businessObjectType, bool removeOther = true)
        {
            // Id is the target entity's id from model.Id, and each note is converted with
            // OrderNoteMapper in collection order.
            var targetNote = new TargetNotesDto
            {
                Id = model.Id,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>(),
                BusinessObjectType = businessObjectType,
                RemoveOther = removeOther,
            };
            
            return await _httpClient.Post<TargetNotesDto, bool>("SaveForOrder", targetNote);
        }

        public async Task<NoteShortModel[]> Save(NoteModel[] model)
        {
            // model must not be null, because Select throws ArgumentNullException on a null
            // source. An empty array sends an empty batch.
            var saveModel = new BatchNotesSaveModel
            {
                Notes = model.Select(x => _noteMapper.Map(x)).ToArray()
            };

            var result = await _httpClient.PostList<BatchNotesSaveModel, NoteDto>("BatchSave", saveModel);

            // The result follows the order of the reply list, with each item mapped to a short
            // model.
            return result.List.ToList().Select(x => _noteMapper.Map(x)).ToArray();
        }

        public async Task<bool> Delete(long id)
        {
            // Only the id is sent, and the bool reply is returned unchanged.
            bool result = await _httpClient.Post<dynamic, bool>("Delete", new { id });
            return result;
        }
    }
}
