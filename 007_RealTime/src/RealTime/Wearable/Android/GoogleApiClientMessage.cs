/*
 * Holds one Android wearable message: action, target node identifier and raw byte payload.
 */
using System;

namespace RealTime.Wearable.Android
{
    public class GoogleApiClientMessage
    {
        #region Properties

        public string Action { get; set; }
        public string NodeId { get; set; }
        public byte[] Data { get; set; }

        #endregion
    }
}
