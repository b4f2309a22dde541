/*
 * Response carrying a list of strings as result data, created empty, from a list, or from an
 * exception handed to ApiResponse.
 */
using System;
using System.Collections.Generic;

namespace xCore.xAPI.xPECloudSettings
{
    public class ListSettingsResponse : ApiResponse<List<string>>
    {
        public ListSettingsResponse()
        {
        }

        public ListSettingsResponse(List<string> resultData) => this.xResultData = resultData;

        public ListSettingsResponse(System.Exception ex) : base(ex)
        {
        }
    }
}
