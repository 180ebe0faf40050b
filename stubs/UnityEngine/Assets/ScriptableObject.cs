// Stand-in for Unity's ScriptableObject: a data asset outside any scene (bundles create them by type).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloning.DefaultSerializedFields(o);
            return o;
        }
    }
}
