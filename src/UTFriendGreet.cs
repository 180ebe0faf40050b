using UnityEngine;
using UnityEngine.UI;
using Jalnetro.Base;
using Jalnetro.Characters;
using Jalnetro.Config;
using Jalnetro.Resources;
using QFrame;
using Utils;
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.Sync;

public class UTFriendGreet : MonoBehaviour
{
    /// <summary>
    /// Unity creates MonoBehaviours itself, so this constructor must not call the Unity API.
    /// </summary>
    public UTFriendGreet()
    {

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
