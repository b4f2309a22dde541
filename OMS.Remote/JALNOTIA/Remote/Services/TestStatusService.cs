/*
 * Fetches the test deploy Excel report from the "TestStatus" endpoints and hands it to the caller
 * as a raw Stream.
 */
using OMS.Core.Base;


namespace OMS.Remote.Services;

public class TestStatusService
{
    private readonly HttpApiClient _httpClient;

    public TestStatusService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("TestStatus");
    }

    public async Task<Stream> BuildTestDeployExcelReport() => 
        await _httpClient.GetStream(nameof(BuildTestDeployExcelReport));

}
