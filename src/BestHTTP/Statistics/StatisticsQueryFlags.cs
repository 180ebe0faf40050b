/*
 * Flag bits for statistics queries; All sets every bit of the byte.
 */
using System;

namespace BestHTTP.Statistics
{
    [Flags]
    public enum StatisticsQueryFlags: byte
    {
        Connections = 1 << 0,
        Cache = 1 << 1,
        Cookies = 1 << 2,
        All = 0xFF
    }
}
