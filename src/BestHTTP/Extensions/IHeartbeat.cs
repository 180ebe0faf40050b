using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Interface definition to implement for getting OnUpdate calls from the shared Heartbeat.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// This is the Update function that called every update cycle by the Heartbeat.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
