/*
 * A serializable command name with its model carried as a JSON string.
 */
namespace OMS.Shared.Common.Models.Pipe
{
	[Serializable]
	public class PipeCommandMessage
	{
		public string Command { get; set; }

		public string JsonModel { get; set; }
	}
}
