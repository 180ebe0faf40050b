// Stand-in for DOTween (DG.Tweening) and the Dispatch helper library: the scripts only import these namespaces, so each holds one internal placeholder.
namespace DG.Tweening
{
    internal static class Placeholder { }
}

namespace Dispatch
{
    internal static class Placeholder { }
}
