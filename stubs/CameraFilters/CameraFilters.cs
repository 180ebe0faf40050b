// Stand-in for the Camera Filter Pack image effects that EffectController adds to the main camera by type name (Type.GetType, so compiled into Assembly-CSharp); the plain renderer applies no effect.
using UnityEngine;

public class CameraFilterPack_Blur_Bloom : MonoBehaviour { }

public class CameraFilterPack_Drawing_Manga_Color : MonoBehaviour { }

public class CameraFilterPack_FX_Funk : MonoBehaviour { }
