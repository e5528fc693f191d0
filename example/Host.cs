using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Alrenix.Framework.Stats;
using Alrenix.StackJump.Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs the frame loop over the scene and carries out the player's commands:
    /// wait S, tap, click NAME, toggle NAME on|off, key KEYCODE, drag NAME DX, show.
    /// </summary>
    public class Host
    {
        public readonly Scene Scene;

        public Host(string dataDir, int seed)
        {
            Directory.CreateDirectory(dataDir);
            Engine.Reset(dataDir, seed);
            Scene = new Scene();
            Scene.Build();
            // Once the objects exist, as Unity raises sceneLoaded after a scene's Awakes.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            Engine.Step();
        }

        public bool Quit
        {
            get { return Engine.QuitRequested; }
        }

        public void Execute(string line, TextWriter output)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            switch (words[0])
            {
                case "wait":
                    Engine.Run(float.Parse(Arg(words, 1), CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Engine.Tap();
                    Engine.Step();
                    break;
                case "click":
                    Click(Arg(words, 1));
                    Engine.Step();
                    break;
                case "toggle":
                    Active<Toggle>(Arg(words, 1)).isOn = Arg(words, 2) == "on";
                    Engine.Step();
                    break;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(words, 1)));
                    Engine.Step();
                    break;
                case "drag":
                    Drag(Arg(words, 1), float.Parse(Arg(words, 2), CultureInfo.InvariantCulture));
                    Engine.Step();
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        static string Arg(string[] words, int i)
        {
            if (i >= words.Length)
                throw new ArgumentException("missing argument to " + words[0]);
            return words[i];
        }

        static T Find<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);
        }

        static T Active<T>(string name) where T : Component
        {
            T found = Find<T>(name);
            if (found == null)
                throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            return found;
        }

        /// <summary>
        /// A tap on the named object, unless a canvas group above it blocks input: a button takes
        /// it as a click when it and its groups are interactable; any other object gets the
        /// pointer down, up and click.
        /// </summary>
        static void Click(string name)
        {
            Button button = Find<Button>(name);
            GameObject target = button != null ? button.gameObject : Active<Transform>(name).gameObject;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.blocksRaycasts || button != null && !group.interactable))
                    return;
            }
            if (button != null)
            {
                if (button.interactable)
                    button.onClick.Invoke();
                return;
            }
            PointerEventData data = new PointerEventData();
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>
        /// A press, a move by DX and a release on the named object (no click).
        /// </summary>
        static void Drag(string name, float dx)
        {
            GameObject target = Active<Transform>(name).gameObject;
            PointerEventData data = new PointerEventData();
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            data.delta = new Vector2(dx, 0);
            data.position = data.pressPosition + data.delta;
            Send<IDragHandler>(target, h => h.OnDrag(data));
            Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        /// <summary>
        /// Hands the pointer event to each component of the target that handles it.
        /// </summary>
        static void Send<T>(GameObject target, Action<T> handle)
        {
            foreach (T h in target.GetComponents<T>())
                handle(h);
        }

        static void Show(TextWriter output)
        {
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy).OrderBy(t => t.gameObject.name, StringComparer.Ordinal))
                output.WriteLine(text.gameObject.name + ": " + text.text);
            if (ChunksManager.instance)
                output.WriteLine("score: " + ChunksManager.instance.Score);
            if (StatManager.InstanceExists())
                output.WriteLine("currency: " + StatManager.Instance.GetStatValue("TotalCurrency").GetValue<int>());
        }
    }
}
