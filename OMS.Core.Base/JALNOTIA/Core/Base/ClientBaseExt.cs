namespace OMS.Core.Base;

using System;
using System.ServiceModel;
using OMS.Core.Base.Security;

/// <summary>
/// Extension methods for the WCF client base.
/// </summary>
public static class ClientBaseExt
{
    /// <summary>
    /// The close connection.
    /// </summary>
    /// <param name="client">
    /// The client.
    /// </param>
    public static void CloseConnection<TChannel>(this ClientBase<TChannel> client)
        where TChannel : class
    {
        // Check the communication state of the client
        if (client.State != CommunicationState.Faulted)
        {
            // Close the client connection gracefully
            try
            {
                client.Close();
            }
            catch (CommunicationException)
            {
                client.Abort();
                throw;
            }
            catch (TimeoutException)
            {
                client.Abort();
                throw;
            }
        }
        else
        {
            // Abort the client connection
            client.Abort();
        }
    }

    /// <summary>
    /// The set auth.
    /// </summary>
    /// <param name="client">
    /// The client.
    /// </param>
    /// <param name="securityManager">
    /// The security manager.
    /// </param>
    public static void SetAuth<TChannel>(this ClientBase<TChannel> client, SecurityManager securityManager)
        where TChannel : class
    {
        // Credentials are only set when the client exposes a credentials object; otherwise the
        // call does nothing and the client goes out without the token.
        if (client.ClientCredentials != null)
        {
            // The security token travels in the user name field, so the service reads it from
            // there rather than from a password.
            client.ClientCredentials!.UserName.UserName = securityManager.Token;
        }
    }
}
