using System;

namespace OMS.Shared.Common.Helpers.PipeDataComunitation
{
    /// <summary>
    /// One message read from a pipe, as the raw bytes of its payload.
    /// </summary>
    public class PipeEventArgs : EventArgs
    {
        public PipeEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
