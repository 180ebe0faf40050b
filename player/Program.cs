// The player: what the native app does with the Unity player. It boots the engine stand-in, loads the
// first scene "Home", then reads commands from stdin, one a line:
//   <GameObject name> <method> [string argument]   UnitySendMessage
//   press <name>[#n]        press a UI Button or Toggle (the nth active object of that name, 1 by default)
//   touch <x> <y> [began|moved|stationary|ended]   a finger at a point (screen pixels, origin bottom-left)
//   drag <x1> <y1> <x2> <y2> [steps]               a finger pressed, moved and lifted
//   key <KeyCode>           a key pressed for one frame
//   focus <true|false>      the app gains or loses focus
//   frames <n>              run n frames
//   tree                    print the scene's objects with their components
// Between commands it runs frames until nothing is pending.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The native app hands over its folders; unless given, they lie beside the engine's run/persistent.
            foreach (var folder in new[] { new[] { "_getCurrentFeatureSaveBundleFolder", "run/bundles" }, new[] { "_getCurrentUserInfoFolder", "run/user" } })
                Engine.SetSetting(folder[0], Engine.Setting(folder[0], System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), folder[1])));
            Scenes.RegisterAll();
            Engine.Boot("Home");
            Engine.RunUntilIdle();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try { Run(line); }
                catch (Exception e) { Console.Error.WriteLine("player: " + e.Message); }
                Engine.RunUntilIdle();
            }
            return 0;
        }

        /// <summary>Runs one command line as the host would.</summary>
        public static void Run(string line)
        {
            string[] w = line.Split(' ');
            switch (w[0])
            {
                case "press": HostInput.Press(FindNth(line.Substring(6))); return;
                case "touch":
                    HostInput.Touch(float.Parse(w[1]), float.Parse(w[2]), w.Length > 3 ? (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3], true) : TouchPhase.Began);
                    Engine.Frame();
                    return;
                case "drag":
                    HostInput.Drag(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]), w.Length > 5 ? int.Parse(w[5]) : 5);
                    return;
                case "key": HostInput.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); return;
                case "focus": Engine.SendToAll("OnApplicationFocus", bool.Parse(w[1])); return;
                case "frames": Engine.RunFrames(int.Parse(w[1])); return;
                case "tree": Console.Write(Tree()); return;
            }
            // The object's name may hold spaces: take the longest run of words that names an active object.
            for (int n = w.Length - 1; n >= 1; n--)
            {
                GameObject target = GameObject.Find(string.Join(" ", w.Take(n)));
                if (target == null) continue;
                string arg = n + 1 < w.Length ? string.Join(" ", w.Skip(n + 1)) : "";
                target.SendMessage(w[n], arg, SendMessageOptions.DontRequireReceiver);
                return;
            }
            throw new ArgumentException("no active object for: " + line);
        }

        /// <summary>The nth active object of a name ("Item#2"), in hierarchy order, as list items share their names.</summary>
        static GameObject FindNth(string name)
        {
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            GameObject found = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>())
                .Select(t => t.gameObject).Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
            return found ?? throw new ArgumentException("no active object named " + name);
        }

        /// <summary>The loaded objects, one a line, indented by depth, with their components.</summary>
        public static string Tree()
        {
            var sb = new System.Text.StringBuilder();
            foreach (GameObject root in Engine.Roots())
                Print(root.transform, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, System.Text.StringBuilder sb)
        {
            string comps = string.Join(", ", t.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name));
            sb.Append(new string(' ', depth * 2)).Append(t.gameObject.activeSelf ? "" : "(inactive) ").Append(t.name)
              .Append(comps.Length > 0 ? " [" + comps + "]" : "").Append('\n');
            foreach (Transform c in t) Print(c, depth + 1, sb);
        }
    }
}
