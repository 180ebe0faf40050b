// Stand-in for Unity's TextAsset: raw bytes, read as UTF-8 text.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];

        public TextAsset() { }

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }
}
