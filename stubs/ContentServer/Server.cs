// Stand-in for the app's content server: answers the JalneTroInterface endpoints (POST v1/...) from data/catalog.json
// and serves the files its answers point at (icons, part bundles, suit zips), generated from the catalog at start.
//
// Answers: HTTP 200 with {"message":"ok","data":<answer>}; a bad request gets HTTP 400 (404 for an unknown path) with
// {"message":"<reason>"}. Requests are form-encoded POSTs (query-string parameters are read too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ContentServer
{
    public static class Server
    {
        static HttpListener listener;
        static JObject catalog;
        static Dictionary<string, byte[]> files;
        static string filesDir;

        /// <summary>The data folder copied beside the program (and beside any program that references it).</summary>
        public static readonly string DefaultDataDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ContentServerData");

        /// <summary>Starts listening on 127.0.0.1:port with the catalog of dataDir (null: DefaultDataDir); returns the root URL.</summary>
        public static string Start(int port, string dataDir = null)
        {
            Stop();
            dataDir = dataDir ?? DefaultDataDir;
            catalog = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(dataDir, "catalog.json")));
            files = Content.Generate(catalog);
            filesDir = System.IO.Path.Combine(dataDir, "files");
            string root = "http://127.0.0.1:" + port + "/";
            var l = new HttpListener();
            l.Prefixes.Add(root);
            l.Start();
            listener = l;
            new Thread(() => Loop(l)) { IsBackground = true, Name = "ContentServer" }.Start();
            return root;
        }

        public static void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (Exception) { }
        }

        static void Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                string root = "http://" + ctx.Request.Url.Authority + "/";
                if (path.StartsWith("files/"))
                {
                    byte[] data = FindFile(Uri.UnescapeDataString(path.Substring("files/".Length)));
                    if (data == null) { status = 404; Reply(ctx, 404, "application/json", Message("no such file")); }
                    else Reply(ctx, 200, ContentType(path), data);
                }
                else if (ctx.Request.HttpMethod != "POST")
                {
                    status = 405;
                    Reply(ctx, 405, "application/json", Message("POST only"));
                }
                else
                {
                    Dictionary<string, string> p = Params(ctx.Request);
                    JToken answer;
                    try { answer = Answer(path, p, root); }
                    catch (BadRequest e) { status = e.Status; Reply(ctx, e.Status, "application/json", Message(e.Message)); return; }
                    var body = new JObject { ["message"] = "ok", ["data"] = answer };
                    Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
                }
            }
            catch (Exception e)
            {
                status = 500;
                try { Reply(ctx, 500, "application/json", Message(e.Message)); } catch (Exception) { }
            }
            finally
            {
                Console.WriteLine("content server: " + ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + status);
            }
        }

        class BadRequest : Exception
        {
            public readonly int Status;
            public BadRequest(int status, string message) : base(message) { Status = status; }
        }

        static string Need(Dictionary<string, string> p, string key)
        {
            if (!p.TryGetValue(key, out string v)) throw new BadRequest(400, "missing parameter " + key);
            return v;
        }

        static JToken Answer(string endpoint, Dictionary<string, string> p, string root)
        {
            string version = (string)catalog["res_version"];
            switch (endpoint)
            {
                case "v1/get_version_check":
                    string theirs = p.TryGetValue("res_version", out string v) ? v : "";
                    return new JObject { ["is_change"] = theirs == version ? "0" : "1", ["res_version"] = version };

                case "v1/get_body_type_list_info":
                    string sex = Need(p, "sex");
                    if (!(catalog["body_types"][sex] is JArray types)) throw new BadRequest(400, "unknown sex " + sex);
                    return new JObject
                    {
                        ["body_type"] = new JArray(types.Select(t => new JObject
                        {
                            ["type"] = (string)t,
                            ["normal_icon"] = root + "files/icons/type_" + t + "_normal.png",
                            ["pressed_icon"] = root + "files/icons/type_" + t + "_pressed.png"
                        }))
                    };

                case "v1/get_body_list_info":
                    string type = Need(p, "type");
                    JArray colors = catalog["colors"][type] as JArray;
                    if (type == "skincolor") return new JObject { ["info"] = colors ?? new JArray() };
                    JObject[] items = catalog["items"].Where(i => (string)i["type"] == type).Cast<JObject>().ToArray();
                    if (items.Length == 0 && colors == null) throw new BadRequest(400, "unknown type " + type);
                    return new JObject
                    {
                        ["info"] = new JArray(items.Select(i => Item(i, root, ""))),
                        ["color"] = colors ?? new JArray()
                    };

                case "v1/get_suit_list_info":
                    IEnumerable<JToken> suits = catalog["suits"];
                    if (p.TryGetValue("sex", out string suitSex)) suits = suits.Where(s => (string)s["sex"] == suitSex);
                    return new JObject
                    {
                        ["info"] = new JArray(suits.Select(s => Item((JObject)s, root, ".zip"))),
                        ["color"] = catalog["colors"]["suit"] ?? new JArray()
                    };

                case "v1/get_old2new_data":
                    return Old2New(Need(p, "res_name"), root);
            }
            throw new BadRequest(404, "unknown endpoint " + endpoint);
        }

        /// <summary>A list entry: the bundle (or suit zip) at "iosUrl,androidUrl", its icon and flags.</summary>
        static JObject Item(JObject i, string root, string ext)
        {
            string name = (string)i["res_name"];
            return new JObject
            {
                ["res_name"] = name,
                ["icon_url"] = root + "files/icons/" + name + ".png",
                ["download_url_all"] = Urls(root, name + ext),
                ["res_version"] = (string)catalog["res_version"],
                ["lock_type"] = (string)i["lock_type"] ?? "0",
                ["is_color"] = (string)i["is_color"] ?? "0",
                ["last_sup_app_version"] = (string)catalog["last_sup_app_version"]
            };
        }

        static string Urls(string root, string file) { return root + "files/ios/" + file + "," + root + "files/android/" + file; }

        /// <summary>
        /// res_name is "tops#bottoms#shoes,name,name..." (OldJsonToNewJson). Answers one entry per name found: a suit
        /// holding the given tops/bottoms/shoes comes back as res_name "tops#bottoms#shoes", a part under its own name;
        /// download_url_all is "iosUrl,androidUrl,res_name", the form Character.json stores.
        /// </summary>
        static JArray Old2New(string request, string root)
        {
            var answer = new JArray();
            string[] parts = request.Split(',');
            string[] wear = parts[0].Split('#');
            if (wear.Any(w => w.Length > 0))
            {
                string[] keys = { "tops", "bottoms", "shoes" };
                JToken suit = catalog["suits"].FirstOrDefault(s =>
                    Enumerable.Range(0, Math.Min(3, wear.Length)).All(n => wear[n].Length == 0 || wear[n] == (string)s[keys[n]]));
                if (suit != null)
                    answer.Add(new JObject
                    {
                        ["res_name"] = suit["tops"] + "#" + suit["bottoms"] + "#" + suit["shoes"],
                        ["download_url_all"] = Urls(root, suit["res_name"] + ".zip") + "," + suit["res_name"]
                    });
            }
            foreach (string name in parts.Skip(1).Where(n => n.Length > 0).Distinct())
            {
                if (!catalog["items"].Any(i => (string)i["res_name"] == name)) continue;
                answer.Add(new JObject { ["res_name"] = name, ["download_url_all"] = Urls(root, name) + "," + name });
            }
            return answer;
        }

        static byte[] FindFile(string rel)
        {
            if (files.TryGetValue(rel, out byte[] data)) return data;
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(filesDir, rel));
            if (full.StartsWith(System.IO.Path.GetFullPath(filesDir) + System.IO.Path.DirectorySeparatorChar) && File.Exists(full))
                return File.ReadAllBytes(full);
            return null;
        }

        static Dictionary<string, string> Params(HttpListenerRequest req)
        {
            var p = new Dictionary<string, string>();
            Parse(req.Url.Query.TrimStart('?'), p);
            if (req.HasEntityBody)
                using (var r = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
                    Parse(r.ReadToEnd(), p);
            return p;
        }

        static void Parse(string form, Dictionary<string, string> p)
        {
            foreach (string pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? "" : pair.Substring(eq + 1);
                p[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
        }

        static string ContentType(string path)
        {
            if (path.EndsWith(".png")) return "image/png";
            if (path.EndsWith(".zip")) return "application/zip";
            return "application/octet-stream";
        }

        static byte[] Message(string text)
        {
            return Encoding.UTF8.GetBytes(new JObject { ["message"] = text }.ToString(Formatting.None));
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.OutputStream.Close();
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port = 8765;
            string env = Environment.GetEnvironmentVariable("CONTENT_SERVER_PORT");
            if (args.Length > 0) port = int.Parse(args[0]);
            else if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            string dataDir = args.Length > 1 ? args[1] : null;
            Console.WriteLine("content server: listening on " + Server.Start(port, dataDir));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
