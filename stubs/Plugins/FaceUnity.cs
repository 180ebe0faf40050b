// Stand-in for FaceUnity's face-tracking components: FaceunityWorker (tracker settings) and HeadController (drives a head from one tracked face); they only hold their fields.
using UnityEngine;

public class FaceunityWorker : MonoBehaviour
{
    // Most faces tracked at once. An instance field: the scripts set it through a FaceunityWorker reference.
    public int MAXFACE = 1;
}

public class HeadController : MonoBehaviour
{
    // Index of the tracked face this head follows.
    public int faceid;
}
