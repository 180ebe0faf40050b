// Stand-in for the content server's stored files: makes, from the catalog, the icons (tiny PNGs), the part bundles
// (in the engine stand-in's AssetBundle file format) and the suit zips (tops, bottoms, shoes bundles and a body_all image).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ContentServer
{
    static class Content
    {
        /// <summary>Every served file by its path under /files/.</summary>
        public static Dictionary<string, byte[]> Generate(JObject catalog)
        {
            var f = new Dictionary<string, byte[]>();
            foreach (string type in ((JObject)catalog["body_types"]).Properties().SelectMany(p => p.Value).Select(t => (string)t).Distinct())
            {
                f["icons/type_" + type + "_normal.png"] = Png(8, 8, "#9E9E9E");
                f["icons/type_" + type + "_pressed.png"] = Png(8, 8, "#FF7043");
            }
            foreach (JToken item in catalog["items"])
            {
                string name = (string)item["res_name"];
                f["icons/" + name + ".png"] = Png(8, 8, (string)item["icon"]);
                f["ios/" + name] = f["android/" + name] = Bundle(name, (string)item["type"], (string)item["icon"]);
            }
            foreach (JToken suit in catalog["suits"])
            {
                string name = (string)suit["res_name"];
                f["icons/" + name + ".png"] = Png(8, 8, (string)suit["icon"]);
                f["ios/" + name + ".zip"] = f["android/" + name + ".zip"] = SuitZip(suit);
            }
            return f;
        }

        /// <summary>The suit's folder as a zip: one bundle per piece, named after it, and "&lt;suit&gt;_body_all.png".</summary>
        static byte[] SuitZip(JToken suit)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string piece in new[] { "tops", "bottoms", "shoes" })
                {
                    string name = (string)suit[piece];
                    Add(zip, name, Bundle(name, piece, (string)suit["icon"]));
                }
                Add(zip, suit["res_name"] + "_body_all.png", Png(8, 8, (string)suit["body_all"]));
            }
            return ms.ToArray();
        }

        static void Add(ZipArchive zip, string name, byte[] data)
        {
            using (Stream s = zip.CreateEntry(name).Open()) s.Write(data, 0, data.Length);
        }

        /// <summary>
        /// A part bundle (format in the engine stand-in's AssetBundle.cs). Its assets are all named after the part, the
        /// name the feature updaters load: a texture of the part's colour, and for parts drawn as meshes a prefab whose
        /// SkinnedMeshRenderer has a material showing that texture. Beard, mouth and eyelash are textures only.
        /// </summary>
        static byte[] Bundle(string name, string type, string color)
        {
            var c = new JArray(new[] { 1, 3, 5 }.Select(i => Math.Round(Convert.ToByte(color.Substring(i, 2), 16) / 255.0, 4)).Concat(new[] { 1.0 }));
            var assets = new JArray();
            if (!new[] { "beard", "mouth", "eyelash" }.Contains(type))
            {
                assets.Add(new JObject
                {
                    ["name"] = name, ["type"] = "GameObject",
                    ["components"] = new JArray(new JObject { ["type"] = "SkinnedMeshRenderer", ["fields"] = new JObject { ["sharedMaterial"] = new JObject { ["asset"] = name } } })
                });
                assets.Add(new JObject { ["name"] = name, ["type"] = "Material", ["shader"] = "Standard", ["fields"] = new JObject { ["mainTexture"] = new JObject { ["asset"] = name } } });
            }
            assets.Add(new JObject { ["name"] = name, ["type"] = "Texture2D", ["width"] = 4, ["height"] = 4, ["color"] = c });
            return Encoding.UTF8.GetBytes(new JObject { ["assets"] = assets }.ToString());
        }

        /// <summary>A w×h PNG filled with one colour ("#RRGGBB").</summary>
        public static byte[] Png(int w, int h, string hex)
        {
            byte r = Convert.ToByte(hex.Substring(1, 2), 16), g = Convert.ToByte(hex.Substring(3, 2), 16), b = Convert.ToByte(hex.Substring(5, 2), 16);
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { raw.WriteByte(r); raw.WriteByte(g); raw.WriteByte(b); raw.WriteByte(255); }
            }
            byte[] pixels = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x01);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(pixels, 0, pixels.Length);
            uint a1 = 1, a2 = 0;
            foreach (byte p in pixels) { a1 = (a1 + p) % 65521; a2 = (a2 + a1) % 65521; }
            WriteBE(z, (a2 << 16) | a1);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            byte[] head = Encoding.ASCII.GetBytes(type);
            s.Write(head, 0, 4);
            s.Write(data, 0, data.Length);
            uint c = 0xFFFFFFFF;
            foreach (byte x in head.Concat(data))
            {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            WriteBE(s, c ^ 0xFFFFFFFF);
        }

        static void WriteBE(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }
    }
}
