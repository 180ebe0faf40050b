// Stand-in for NatCorder's clocks (NatCorderU.Core.Timing): timestamps for recorded frames, in nanoseconds.
using System.Diagnostics;

namespace NatCorderU.Core.Timing
{
    public interface IClock
    {
        long CurrentTimestamp { get; }
    }

    public sealed class RealtimeClock : IClock
    {
        readonly Stopwatch watch = Stopwatch.StartNew();

        public long CurrentTimestamp => (long)(watch.ElapsedTicks * (1e9 / Stopwatch.Frequency));
    }
}
