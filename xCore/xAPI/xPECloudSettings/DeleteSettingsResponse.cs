/*
 * Response for a delete call, built either empty or from an exception handed to ApiResponse.
 */
using System;

namespace xCore.xAPI.xPECloudSettings
{
    public class DeleteSettingsResponse : ApiResponse<string>
    {
        public DeleteSettingsResponse()
        {
        }

        public DeleteSettingsResponse(Exception ex) : base(ex)
        {
        }
    }
}
