/*
 * Collects users per project id in a dictionary, then turns the dictionary into a list of
 * AssignedProjectUsersDto. Add creates a list on a project's first user and otherwise hands off to
 * AddInternal, which skips users already present for that project. GetDto wraps each key with its
 * stored list by reference.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Workspace.Project
{
    public class AssignedUsersToProjects
    {
        private readonly IDictionary<long, IList<NameDto>> _collection;

        public AssignedUsersToProjects()
        {
            _collection = new Dictionary<long, IList<NameDto>>();
        }

        /// <summary>
        /// The first user for a project is stored without any comparison. Later users go through
        /// AddInternal's duplicate check.
        /// </summary>
        public void Add(long projectId, NameDto user)
        {
            if (_collection.ContainsKey(projectId))
            {
                AddInternal(projectId, user);
                return;
            }
            _collection.Add(projectId, new List<NameDto>{user});
        }

        public IList<AssignedProjectUsersDto> GetDto()
        {
            var query = new List<AssignedProjectUsersDto>();
            // Result order follows the dictionary's key enumeration, not insertion by user.
            foreach (var key in _collection.Keys)
            {
                query.Add(new AssignedProjectUsersDto
                {
                    ProjectId = key,
                    Users = _collection[key]
                });
            }
            return query;
        }

        private void AddInternal(long projectId, NameDto user)
        {
            // Duplicates are judged by Id only. For example, adding a user with Id 5 twice to
            // project 9 leaves one entry. A null user compares with a null Id.
            if (_collection[projectId].All(x => x.Id != user?.Id))
            {
                _collection[projectId].Add(user);
            }
        }
    }
}
