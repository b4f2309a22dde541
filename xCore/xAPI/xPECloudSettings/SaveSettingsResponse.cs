/*
 * Response whose result data is a solvodexDictionary, created empty, from data, or from an
 * exception handed to ApiResponse.
 */
using System;

namespace xCore.xAPI.xPECloudSettings
{
    public class SaveSettingsResponse : ApiResponse<solvodexDictionary>
    {
        public SaveSettingsResponse()
        {
        }

        public SaveSettingsResponse(solvodexDictionary resultData) => this.xResultData = resultData;

        public SaveSettingsResponse(Exception ex) : base(ex)
        {
        }
    }
}
