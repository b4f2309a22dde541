/*
 * Response whose result data is a solvodexDictionary, created empty, from that dictionary, or from
 * an exception handed to ApiResponse.
 */
using System;


namespace xCore.xAPI.xPECloudSettings
{
    public class LoadSettingsResponse : ApiResponse<solvodexDictionary>
    {
        public LoadSettingsResponse()
        {
        }

        public LoadSettingsResponse(solvodexDictionary resultData) => this.xResultData = resultData;

        public LoadSettingsResponse(Exception ex) : base(ex)
        {
        }
    }
}
