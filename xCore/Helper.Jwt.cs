/*
 * Validates and decodes JWT bearer tokens for an issuer named by environment variables, and
 * derives a user email from their claims. ValidateJwt hands the rules from
 * GetTokenValidationParameters to JwtSecurityTokenHandler, whose key resolver downloads the
 * issuer's JWKS. ValidateJwt and ReadJwt both strip an optional "Bearer " prefix and log entry,
 * exceptions and exit. GetUserEmail chooses between the email claim and the cognito:username claim
 * by the provider named in the identities claim.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using xCore;
using static xCore.modLogger;

namespace xCore;
public static class JwtHelper
{
    /// <summary>
    /// The environment variables are read on each call, so the next validation sees their current
    /// values.
    /// </summary>
    public static TokenValidationParameters GetTokenValidationParameters(bool validateAudience)
    {
        // 1. https://www.c-sharpcorner.com/blogs/aws-cognito-user-pool-implementation-using-net-core-web-api
        // https://medium.com/coxautoinc/how-to-validate-json-web-tokens-jwts-in-asp-net-core-2c25ca91d4ed
        return new TokenValidationParameters
        {
            ValidateIssuerSigningKey = true,
            IssuerSigningKeyResolver =  (s, securityToken, identifier, parameters) =>
            {
                // Runs whenever the handler needs keys and downloads jwks.json under the
                // configured issuer each time, because nothing is cached here.
                var json = xWeb.DownloadString($"{parameters.ValidIssuer}/.well-known/jwks.json", "", 60000, "", "", false, false);
                var keys = json.DeserializeJSON<JsonWebKeySet>();

                return keys.Keys;
            },
            ValidateAudience = validateAudience,
            // https://docs.microsoft.com/en-us/aspnet/core/security/authentication/configure-jwt-bearer-authentication?view=aspnetcore-3.1#aud
            // Optional if Audience is validated. Required when ValidateAudience if true, at least one of the AudienceValidator or ValidAudience or ValidAudiences properties must match the 'aud' claim, otherwise the jwt fails validation.
            ValidAudience = validateAudience ? Environment.GetEnvironmentVariable("CognitoClientId") : null,
            ValidateIssuer = true,
            ValidIssuer = Environment.GetEnvironmentVariable("CognitoIssuer"),
            ValidateLifetime = true,
            ClockSkew = TimeSpan.FromMinutes(5)
        };
    }

    public static JwtSecurityToken ValidateJwt(string token, bool validateAudience)
    {
        SecurityToken securityToken = default;

        try
        {
            modLogger.Logger.Log("Enter");

            string accessToken = RemoveBearerPrefix(token);

            var tokenParameters = GetTokenValidationParameters(validateAudience);

            var tokenHandler = new JwtSecurityTokenHandler();
            // Throws on any failed check. With the five-minute ClockSkew, a token four minutes
            // past expiry still passes, while one six minutes past expiry fails.
            tokenHandler.ValidateToken(accessToken, tokenParameters, out securityToken);

            return (JwtSecurityToken)securityToken;
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);

            throw;
        }
        finally
        {
            modLogger.Logger.Log("Exit");
        }
    }

    private static JwtSecurityToken ReadJwt(string token)
    {
        try
        {
            modLogger.Logger.Log("Enter");

            var accessToken = RemoveBearerPrefix(token);
            // ReadJwtToken only decodes the token, so signature, issuer and lifetime go unchecked.
            return new JwtSecurityTokenHandler().ReadJwtToken(accessToken);
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);

            throw;
        }
        finally
        {
            modLogger.Logger.Log("Exit");
        }
    }

    public static string? GetUserEmail(string token)
    {
        // Works on an unvalidated token, since ReadJwt does not verify it.
        return GetUserEmail(ReadJwt(token));
    }

    public static string? GetUserEmail(JwtSecurityToken token)
    {
        var executiveSummaryEmail = (token.Claims.FirstOrDefault(claim => claim.Type.CxEqualsIC("email"))?.Value).Nz("");

        if (token.Claims.Any(claim => claim.Type.CxEqualsIC("identities")))
        {
            // JObject.Parse throws if the identities value is not a JSON object.
            var externalIdentities = JObject.Parse(token.Claims.First(claim => claim.Type.CxEqualsIC("identities")).Value);
            var providerName = (externalIdentities.GetValue("providerName", StringComparison.OrdinalIgnoreCase)?.ToString()).Nz("");

            // For the "prd-fps" provider, prefer the email claim when it is present.
            if (providerName.Equals("prd-fps", StringComparison.Ordinal) && executiveSummaryEmail.IsNotNullOrEmpty())
            {
                return executiveSummaryEmail;
            }
            else
            {
                // Other providers, or prd-fps when the email check fails, fall back to the
                // username claim passed through xReplaceFirst with the provider name's length.
                return (token.Claims.FirstOrDefault(claim => claim.Type.CxEqualsIC("cognito:username"))?.Value).Nz("").xReplaceFirst("_", ":", providerName.Length);
            }
        }

        return executiveSummaryEmail;
    }

    private static string RemoveBearerPrefix(string token)
    {
        string accessToken;
        // The match ignores case but needs the space: "bearer abc" yields "abc", while "Bearer"
        // alone is returned unchanged. A null token throws NullReferenceException here.
        if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            accessToken = token.Substring("Bearer ".Length);
        }
        else
        {
            accessToken = token;
        }

        return accessToken;
    }
}
