/*
 * Converts user tasks between remote DTOs and domain models. Edit and list DTOs become models,
 * available task types become counted models, and a model becomes the DTO sent to save it.
 * UserMapper is used only to turn the assigned user into a list row that is marked as selected.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.UserTask;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Mappers
{
    public class UserTaskMapper
    {
        private readonly UserMapper _userMapper;

        public UserTaskMapper(UserMapper userMapper)
        {
            _userMapper = userMapper;
        }

        /// <summary>
        /// CreatedById must be set, or .Value throws. DueDate passes through ToSpecifyKind before
        /// it is sent. The task entity, customer and type are reduced to their ids, and the entity
        /// also keeps its name.
        /// </summary>
        public UserTaskDto Map(UserTaskModel model)
        {
            return new UserTaskDto
            {
                Id = model.Id,
                Name = model.Name,
                AssignedToId = model.AssignedUserId,
                CreatedById = model.CreatedById!.Value,
                Description = model.Description,
                DueDate = model.DueDate?.ToSpecifyKind(),
                LineEntityIds = model.LineItemsIds,
                EntityType = model.EntityType,
                TaskItemId = model.TaskEntity?.Id,
                TaskItemName = model.TaskEntity?.Name,
                IsOverdue = model.IsOverdue,
                Status = model.Status,
                CustomerId = model.Customer?.Id,
                TypeId = model.Type?.Id
            };
        }

        /// <summary>
        /// LineEntityIds must not be null here, unlike the list mapping, which accepts null.
        /// TaskEntity is always created from the id and name, even when both are null.
        /// </summary>
        public UserTaskModel Map(UserTaskEditDto dto)
        {
            var model = new UserTaskModel
            {
                Id = dto.Id,
                Name = dto.Name,
                AssignedUserId = dto.AssignedToId,
                CreateDate = dto.CreateDate,
                CreatedById = dto.CreatedById,
                CreatedByName = dto.CreatedByName,
                Description = dto.Description,
                DueDate = dto.DueDate,
                IsOverdue = dto.IsOverdue,
                EntityType = dto.EntityType,
                Type = dto.Type,
                LineItemsIds = dto.LineEntityIds.ToArray(),
                TaskEntity = new NameDto { Id = dto.TaskItemId, Name = dto.TaskItemName },
                Status = dto.Status,
                Customer = dto.Customer,
                Items = dto.Items,
                CreatedByDocumentTagId = dto.CreatedByDocumentTagId
            };
            // AssignedUser is set only when the DTO includes AssignTo. It is marked selected when
            // its id equals AssignedToId.
            if (dto.AssignTo != null)
            {
                model.AssignedUser = _userMapper.Map(dto.AssignTo, dto.AssignedToId);
            }
            return model;
        }

        /// <summary>
        /// A null LineEntityIds gives a null LineItemsIds instead of throwing.
        /// </summary>
        public UserTaskListItemModel Map(UserTaskListItemDto dto)
        {
            return new UserTaskListItemModel
            {
                Id = dto.Id,
                Name = dto.Name,
                Description = dto.Description,
                AssignedUserId = dto.AssignedToId,
                AssignedUserName = dto.AssignedUserName,
                CreatedById = dto.CreatedById,
                CreatedByName = dto.CreatedByName,
                DueDate = dto.DueDate,
                IsOverdue = dto.IsOverdue,
                EntityType = dto.EntityType,
                LineItemsIds = dto.LineEntityIds?.ToArray(),
                CreateDate = dto.CreateDate,
                Status = dto.Status,
                TaskItemId = dto.TaskItemId,
                TaskItemName = dto.TaskItemName
            };
        }

        /// <summary>
        /// TaskCount becomes Count. A null list makes Select throw, and an empty list gives an
        /// empty result.
        /// </summary>
        public IList<AvailableTaskTypeModel> MapTypesList(IList<AvailableTaskTypeDto> dtos)
        {
            return dtos.Select(x => new AvailableTaskTypeModel
            {
                Id = x.Id,
                Name = x.Name,
                Count = x.TaskCount
            }).ToList();
        }
    }
}
