/*
 * Turns a URL into a Flurl request that carries the caller's token, hardware id, UTC hour offset
 * and the API server application type as headers.
 */
namespace OMS.Core.Base;

using System;
using Flurl;
using Flurl.Http;
using OMS.Shared.Common.Enums;

internal static class UrlExtension
{
    public static IFlurlRequest AddHeaders(this Url url, string token, string? hardwareId, int utcHoursOfSet)
    {
        // The thirty-minute timeout applies only to this request's settings.
        return url.WithSettings(settings => { settings.Timeout = TimeSpan.FromMinutes(30); }).WithHeader("X-Valrabex", token)
            .WithHeader("HardwareId", hardwareId!).WithHeader("UtcHoursOffSet", utcHoursOfSet)
            .WithHeader("Application-Type", ApplicationType.ApiServer.ToString());
    }
}
