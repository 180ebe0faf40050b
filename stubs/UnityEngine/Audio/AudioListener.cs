// Stand-in for Unity's AudioListener: the component that marks where sound is heard; it does nothing here.

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
