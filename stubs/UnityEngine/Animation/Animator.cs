// Stand-in for Unity's Animator: the code only switches it on and off; it drives nothing here.
namespace UnityEngine
{
    public class Animator : Behaviour { }
}
