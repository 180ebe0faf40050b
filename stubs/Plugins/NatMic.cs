// Stand-in for NatMic's core types (NatMicU.Core): only named in a sample-buffer callback's signature, so they are bare declarations.
namespace NatMicU.Core
{
    public enum AudioEvent { }

    public struct Format { }
}
