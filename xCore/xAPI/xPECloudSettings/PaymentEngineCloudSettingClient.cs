/*
 * Client for the cloud settings API with four calls: load, save, list and delete. Each call sends
 * its request to a fixed pesettings path through the inherited ProcessRequest. Every call logs
 * entry and exit. An exception from ProcessRequest is logged and turned into an internal-error
 * response carrying its message rather than passed on, so callers must inspect the returned
 * response for failure.
 */
using System;
using System.Collections.Generic;

namespace xCore.xAPI.xPECloudSettings
{
    public class PaymentEngineCloudSettingClient : ApiHttpClient
    {
        /// <summary>
        /// Timeout is 20000 for every instance, including those built with a static IP.
        /// </summary>
        public PaymentEngineCloudSettingClient() => Timeout = 20000;

        /// <summary>
        /// Chains to the parameterless constructor first, so the timeout is set before AlternateIP
        /// is stored and UseAlternateIP is turned on.
        /// </summary>
        public PaymentEngineCloudSettingClient(string staticIP) : this()
        {
            AlternateIP = staticIP;
            UseAlternateIP = true;
        }

        public LoadSettingsResponse LoadSettings(LoadSettingsRequest request)
        {
            LoadSettingsResponse response;
            try
            {
                modLogger.Logger.Log("Enter", "LoadSettings");
                response = ProcessRequest<LoadSettingsResponse>(request, "pesettings/load");
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "LoadSettings");
                // The first type argument is the response's result data type, solvodexDictionary
                // here, matching LoadSettingsResponse.
                response = ApiClient.InternalErrorResponse<solvodexDictionary, LoadSettingsResponse>(ex.Message);
            }
            finally
            {
                modLogger.Logger.Log("Exit", "LoadSettings");
            }
            return response;
        }

        public SaveSettingsResponse SaveSettings(SaveSettingsRequest request)
        {
            SaveSettingsResponse response;
            try
            {
                modLogger.Logger.Log("Enter", "SaveSettings");
                response = ProcessRequest<SaveSettingsResponse>(request, "pesettings/save");
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "SaveSettings");
                // Save uses the same dictionary result type as load for its error response.
                response = ApiClient.InternalErrorResponse<solvodexDictionary, SaveSettingsResponse>(ex.Message);
            }
            finally
            {
                modLogger.Logger.Log("Exit", "SaveSettings");
            }
            return response;
        }

        public ListSettingsResponse ListSettings(ListSettingsRequest request)
        {
            ListSettingsResponse response;
            try
            {
                modLogger.Logger.Log("Enter", "ListSettings");
                response = ProcessRequest<ListSettingsResponse>(request, "pesettings/list");
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "ListSettings");
                // The error response is typed for a list of strings to match ListSettingsResponse.
                response = InternalErrorResponse<List<string>, ListSettingsResponse>(ex.Message);
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ListSettings");
            }
            return response;
        }

        public DeleteSettingsResponse DeleteSettings(DeleteSettingsRequest request)
        {
            DeleteSettingsResponse response;
            try
            {
                modLogger.Logger.Log("Enter", "DeleteSettings");
                response = ProcessRequest<DeleteSettingsResponse>(request, "pesettings/delete");
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "DeleteSettings");
                // Delete's result data is a string, so the error response is built with string.
                response = InternalErrorResponse<string, DeleteSettingsResponse>(ex.Message);
            }
            finally
            {
                modLogger.Logger.Log("Exit", "DeleteSettings");
            }
            return response;
        }
    }
}
