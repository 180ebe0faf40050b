// Stand-in for Unity's UnityEngine.Assertions namespace, which the scripts import but use nothing of.
namespace UnityEngine.Assertions
{
    internal static class Placeholder { }
}
