/*
 * Pairs a dynamic dictionary item for the project type with its settings.
 */
using OMS.Models.Shared.Dictionaries.DynamicDictionary;

namespace OMS.Models.Shared.Workspace
{
    public class ProjectTypeDto
    {
        public DynamicDictionaryItemDto Type { get; set; }

        public ProjectTypeSettingsDto Settings { get; set; }
    }
}
