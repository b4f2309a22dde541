namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365.Results
{
    public class Microsoft365TokenResult
    {
        public string AccessToken { get; set; }

        /// <summary>True when the access token was refreshed and the stored token cache changed</summary>
        public bool Refreshed { get; set; }
    }
}
