// Stand-in for the device (not a real one): the touch screen, mouse, keyboard, tilt and display
// are played by commands, one a line, and `show` prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    public static class Device
    {
        /// <summary>
        /// Lets the host add its own lines to the screen, such as the bricks.
        /// </summary>
        public static event Action<List<string>> OnShow;

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// wait S | click X Y | tap X Y | pinch D | key NAME | axis NAME V | press NAME |
        /// hold NAME S | slide NAME V | show
        /// </summary>
        public static void Run(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
                return;
            string rest = w.Length > 1 ? string.Join(" ", w.Skip(1).Take(w.Length - 2)) : string.Empty;
            switch (w[0])
            {
                case "wait":
                    Wait(Number(w[1]));
                    break;
                case "click":
                    Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]));
                    Input.mouseDown = true;
                    Step();
                    break;
                case "tap":
                    var at = new Vector2(Number(w[1]), Number(w[2]));
                    Input.touchList.Add(new Touch { position = at, phase = TouchPhase.Began });
                    Step();
                    Input.touchList.Add(new Touch { position = at, phase = TouchPhase.Ended, tapCount = 1 });
                    Step();
                    break;
                case "pinch":
                    Pinch(Number(w[1]));
                    break;
                case "key":
                    Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    Step();
                    break;
                case "axis":
                    CrossPlatformInputManager.SetAxis(w[1], Number(w[2]));
                    Step();
                    break;
                case "press":
                    Press(string.Join(" ", w.Skip(1)), 0);
                    break;
                case "hold":
                    Press(rest, Number(w[w.Length - 1]));
                    break;
                case "slide":
                    Slider slider = Control<Slider>(rest);
                    if (slider != null)
                        slider.value = Number(w[w.Length - 1]);
                    Step();
                    break;
                case "show":
                    Console.WriteLine(Show());
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }

        static void Step()
        {
            Host.Frame();
            Input.Clear();
        }

        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !Host.QuitRequested; i++)
                Step();
        }

        /// <summary>
        /// Two fingers 200 pixels apart about the screen's centre move to 200 + distance over five
        /// frames, then lift.
        /// </summary>
        static void Pinch(float distance)
        {
            for (int frame = 0; frame <= 6; frame++)
            {
                float half = (200 + distance * Math.Min(frame, 5) / 5) / 2;
                TouchPhase phase = frame == 0 ? TouchPhase.Began : frame == 6 ? TouchPhase.Ended : TouchPhase.Moved;
                for (int finger = 0; finger < 2; finger++)
                {
                    float x = Screen.width / 2 + (finger == 0 ? -half : half);
                    Input.touchList.Add(new Touch { fingerId = finger, position = new Vector2(x, Screen.height / 2), phase = phase });
                }
                Step();
            }
        }

        static T Control<T>(string name) where T : Selectable
        {
            GameObject go = GameObject.Find(name);
            T control = go == null ? null : go.GetComponent<T>();
            if (control == null)
                Console.WriteLine("No " + typeof(T).Name + " named " + name + " on the screen");
            else if (!control.TakesClicks)
            {
                Console.WriteLine(name + " does not take the click");
                return null;
            }
            return control;
        }

        /// <summary>
        /// Pointer down, held for the seconds given, pointer up, then the click.
        /// </summary>
        static void Press(string name, float seconds)
        {
            Selectable control = Control<Selectable>(name);
            if (control != null)
            {
                var pointer = new PointerEventData { position = control.transform.position };
                try
                {
                    foreach (IPointerDownHandler h in control.GetComponents<IPointerDownHandler>())
                        h.OnPointerDown(pointer);
                    Wait(seconds);
                    foreach (IPointerUpHandler h in control.GetComponents<IPointerUpHandler>())
                        h.OnPointerUp(pointer);
                    // Unity raises onClick and flips a Toggle from the pointer-click event; here
                    // both run directly after the up handlers, however long the hold lasted.
                    if (control is Button)
                        ((Button)control).onClick.Invoke();
                    if (control is Toggle)
                        ((Toggle)control).isOn = !((Toggle)control).isOn;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Step();
        }

        static IEnumerable<T> Shown<T>() where T : Component
        {
            return Host.Live.OfType<T>().Where(c => Host.Active(c) && Visible(c.transform));
        }

        /// <summary>
        /// A panel whose animator has an isOpen parameter hides its content while it is closed.
        /// </summary>
        static bool Visible(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Animator a = t.GetComponent<Animator>();
                // Unity draws a panel's children whatever its animator parameters are; here a
                // false isOpen on any ancestor keeps the object out of Show, in place of the
                // closing animation.
                if (a != null && a.Controls("isOpen") && !a.GetBool("isOpen"))
                    return false;
            }
            return true;
        }

        static string Flat(string text) { return text.Replace("\r\n", " / ").Replace("\n", " / "); }

        /// <summary>
        /// The screen as text: the scene, the open menus and dialogs, texts, images, controls,
        /// lights, scrolled textures, GUI labels, the sounds and animator triggers since the last
        /// look, the mixers' values, and the camera.
        /// </summary>
        public static string Show()
        {
            var lines = new List<string> { string.Format("scene {0} \"{1}\" at {2:0.0} s", Host.SceneIndex, Host.SceneName, Time.time) };
            lines.Add("open: " + string.Join(", ", Shown<Animator>().Where(a => a.GetBool("isOpen")).Select(a => a.name)));
            foreach (Text t in Shown<Text>().Where(t => t.text.Length > 0))
                lines.Add("text " + t.name + ": " + Flat(t.text));
            foreach (TextMesh t in Shown<TextMesh>())
                lines.Add("text3d " + t.name + ": " + t.text);
            foreach (UI.Image i in Shown<UI.Image>().Where(i => i.sprite != null || i.fillAmount < 1 || !((Color32)i.color).Equals((Color32)Color.white)))
                lines.Add(string.Format("image {0}: {1}fill {2:0.00}, colour {3}", i.name, i.sprite == null ? "" : "sprite " + i.sprite.name + ", ", i.fillAmount, i.color));
            foreach (Slider s in Shown<Slider>())
                lines.Add(string.Format("slider {0}: {1:0.##}", s.name, s.value));
            foreach (Toggle t in Shown<Toggle>())
                lines.Add("toggle " + t.name + ": " + (t.isOn ? "on" : "off"));
            foreach (InputField f in Shown<InputField>().Where(f => f.text.Length > 0))
                lines.Add(string.Format("field {0}: {1}{2} ({3} characters)", f.name, f.text.Substring(0, Math.Min(f.text.Length, 60)), f.text.Length > 60 ? "..." : "", f.text.Length));
            foreach (RawImage r in Shown<RawImage>().Where(r => r.texture != null))
                lines.Add(string.Format("raw image {0}: {1}x{2}", r.name, r.texture.width, r.texture.height));
            foreach (ScrollRect s in Shown<ScrollRect>())
                lines.Add(string.Format("scroll {0}: {1:0.00}", s.name, s.horizontalNormalizedPosition));
            foreach (Animator a in Shown<Animator>().Where(a => a.fired.Count > 0))
            {
                lines.Add("triggers " + a.name + ": " + string.Join(", ", a.fired));
                a.fired.Clear();
            }
            foreach (Light l in Shown<Light>())
                lines.Add(string.Format("light {0}: intensity {1:0.00}, colour {2}", l.name, l.intensity, l.color));
            foreach (Renderer r in Shown<Renderer>().Where(r => r.material.mainTextureOffset != Vector2.zero))
                lines.Add("texture " + r.name + ": offset " + r.material.mainTextureOffset);
            foreach (string label in Host.Labels)
                lines.Add("label: " + label);
            if (Host.Played.Count > 0)
                lines.Add("sounds: " + string.Join(", ", Host.Played));
            Host.Played.Clear();
            foreach (Audio.AudioMixer m in Audio.AudioMixer.All.Where(m => m.values.Count > 0))
                lines.Add("mixer " + m.name + ": " + string.Join(", ", m.values.Select(v => string.Format("{0} {1:0.##}", v.Key, v.Value))));
            Camera cam = Camera.main;
            if (cam != null)
                lines.Add(string.Format("camera: fov {0:0.0} at {1}", cam.fieldOfView, cam.transform.position));
            if (OnShow != null)
                OnShow(lines);
            return string.Join(Environment.NewLine, lines);
        }
    }
}
