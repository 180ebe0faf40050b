using UnityEngine;

/// <summary>
/// Holds the left and right boy and girl clips and a scene object for the inspector. This class has
/// no runtime logic.
/// </summary>
public class DoubleScenario : MonoBehaviour
{
    public AnimationClip L_boyAnimation;
    public AnimationClip L_girlAnimation;
    public AnimationClip R_girlAnimation;
    public AnimationClip R_boyAnimation;

    public GameObject sceneObj;
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

}
