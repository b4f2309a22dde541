/*
 * Names for two payment pipe servers and a close command text.
 */
namespace OMS.Shared.Common.Constants
{
    public class PipeConstants
    {
        public const string CardknoxPipeServerName = "cardKnoxPipeServer";
        public const string SequelPayPipeServerName = "sequelPayPipeServer";
        public const string CloseCommand = "Close App";
    }
}
