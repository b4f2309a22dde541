/*
 * Asks the server, through a client rooted at Script, for the default script of a given ScriptType
 * and returns the resulting ScriptDto unchanged.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Scripting;
using OMS.Shared.Common.Enums.Scripts;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Scripting;

public class ScriptService {
	private readonly HttpApiClient _httpClient;

	public ScriptService(HttpApiClient httpClient) {
		_httpClient = httpClient;
		_httpClient.SetRootSegments("Script");
	}

	public async Task<ScriptDto> GetDefault(ScriptType type) {
		return await _httpClient.Get<object, ScriptDto>("GetDefaultScript", new {
			type = type,
		});
	}
}
