/*
 * Opens user tasks for an entity through the messenger. It loads the entity's tasks with the
 * wanted status; when exactly one task exists, that task is sent to be assigned directly. With
 * zero or several tasks, it instead sends a model that describes the entity, so that a task list
 * is shown.
 */
namespace OMS.Core.Providers.UserTask
{
	using OMS.Domain.Models.UserTask;
	using OMS.Models.Shared.Enums.UserTask;
	using OMS.Remote.Services.User;
	using OMS.Utils.Helpers.Messenger;
	using System.Linq;
	using System.Threading.Tasks;
    using OMS.Models.Shared.Base;

    public class UserTaskProvider
	{
		private readonly UserTaskService _service;
		private readonly Messenger _messenger;

		public UserTaskProvider(UserTaskService service, Messenger messenger)
		{
			this._service = service;
			this._messenger = messenger;
		}

		public async Task<int> LoadUserTasksCount(long entityId, UserTaskEntityType type)
		{
			return await this._service.LoadOrderTasksCount(entityId, type);
		}

		public async void OpenUserTasks(long entityId, string name, UserTaskEntityType type, bool? completed = null)
		{
			// The status is Open unless completed is true; false and null both keep Open, so a
			// non-null status is always passed to the query.
			var status = (UserTaskStatus?)UserTaskStatus.Open;
			if (completed.HasValue)
			{
				status = completed.Value ? UserTaskStatus.Completed : status;
			}

			var items = (await this._service.GetByItemId(entityId, type, status)).ToList();

			if (items.Count == 1)
			{
				var item = items.First();
				var userTask = new UserTaskModel
				{
					Id = item.Id,
					Status = item.Status,
					EntityType = item.EntityType,
					TaskEntity = new NameDto
					{
						Id = item.TaskItemId,
						Name = item.TaskItemName,
					},
				};

				this._messenger.Send(EventMessageTypes.AssignUserTaskFromModel, userTask);
			}
			else
			{
				var task = new UserTaskModel
				{
					EntityType = type,
					TaskEntity = new NameDto
					{
						Id = entityId,
						Name = name,
					},
				};

				// The list model gets a status only when completed was given; with null it stays
				// unset, unlike the query above, which used Open.
				if (completed.HasValue)
				{
					task.Status = completed.Value ? UserTaskStatus.Completed : UserTaskStatus.Open;
				}

				this._messenger.Send(EventMessageTypes.ShowUserTasksList, task);
			}
		}
	}
}
