/*
 * Creates one shared instance on first request. A lock with a second null check makes concurrent
 * first calls still create only one. The instance carries UI and render flags and a reference to
 * the double-character object.
 */
using UnityEngine;

public class Singleton {
    // 静态私有成员，没有进行实例化
    private static Singleton _instance = null;

    //线程的标志信号
    private static readonly object _syslock = new object();

    public bool mInitUINow = false;

    public bool mBGIFRenderNow = false;


    public GameObject mDoubleCharator;


    // 私有构造函数
    private Singleton()
    {
    }
    // 静态、公有的方法获取静态、私有的成员
    public static Singleton GetInstance()
    {
        if (_instance == null)
        {
            lock (_syslock)
            {
                if (_instance == null)
                {
                    _instance = new Singleton();
                    return _instance;
                }
                else
                {
                    return _instance;
                }
            }
        }
        else
        {
            return _instance;
        }
    }
}
