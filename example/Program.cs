// The host: Unity's part. It starts the first scene, runs the engine stand-in's frames and reads
// touches, keys and editor-wired calls from standard input, one per line:
//   press NAME | drag NAME DX | key escape | call TYPE.METHOD [ARGS] | wait SECONDS | quit
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            EngineHost.Reset();
            Scenes.Start();
            EngineHost.Run(0.5f);
            string[] shown = Labels();
            Print(shown);
            string line;
            while (!EngineHost.quit && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                float seconds = 0.25f;
                switch (words[0])
                {
                    case "press":
                    case "drag":
                        GameObject target = EngineHost.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == words[1]);
                        if (target == null) Console.WriteLine("no active object " + words[1]);
                        else if (words[0] == "press") UICamera.Press(target);
                        else UICamera.Drag(target, new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), 0));
                        break;
                    case "key":
                        EngineHost.PressKey(KeyCode.Escape);
                        break;
                    case "call":
                        Call(words);
                        break;
                    case "wait":
                        seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine("unknown command " + words[0]);
                        continue;
                }
                // A label shown by the line itself and gone before its frames end (a tip) is printed too.
                string[] atOnce = Labels();
                EngineHost.Run(seconds);
                string[] now = Labels();
                Print(now.Concat(atOnce.Except(now).Except(shown).Select(l => l + " (briefly)")));
                shown = now;
            }
        }

        /// <summary>A public method of a live component, as a button wired in the editor would call it.</summary>
        private static void Call(string[] words)
        {
            int dot = words[1].LastIndexOf('.');
            string typeName = words[1].Substring(0, dot), methodName = words[1].Substring(dot + 1);
            string[] args = words.Skip(2).ToArray();
            Component component = EngineHost.Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == typeName);
            MethodInfo method = component == null ? null : component.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == methodName && !m.IsStatic && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                Console.WriteLine("no live " + typeName + " with " + methodName + "(" + args.Length + " arguments)");
                return;
            }
            try
            {
                object[] values = method.GetParameters()
                    .Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                method.Invoke(component, values);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        /// <summary>The text of each visible label, with its object's name.</summary>
        private static string[] Labels()
        {
            return EngineHost.Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => o.name + ": " + l.text))
                .ToArray();
        }

        private static void Print(System.Collections.Generic.IEnumerable<string> labels)
        {
            foreach (string label in labels) Console.WriteLine("  " + label);
        }
    }
}
