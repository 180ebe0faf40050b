using Jalnetro;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Forwards to Home so the scene change goes through its single instance.
    /// </summary>
    public void LoadScene(string name)
    {
        Home.instance.LoadScene(name);
    }
}
