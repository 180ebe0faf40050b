using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// The eye shape slot; eyeShapeAnimation holds the default eye clips and plays eye clips.
    /// </summary>
    public class EyeShapeUpdater : MeshUpdater
    {
        public Animation eyeShapeAnimation;
    }
}
