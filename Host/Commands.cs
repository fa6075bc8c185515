// The typed commands of the host: click, type, touch, wait, show, quit (one a line; # starts a comment).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every command runs against the live scene through reflection. The touch gesture state in
    /// pointer and dragging carries over from one Execute call to the next. Each click, type or
    /// touch is followed by exactly one Frame.
    /// </summary>
    public static class Commands
    {
        // Seconds of one frame.
        public const float Step = 1f / 30f;

        /// <summary>
        /// These flags are used with DeclaredOnly while walking up the base types, so that each
        /// level's own members, private ones included, are found.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        // The finger that `touch` holds down.
        private static PointerEventData pointer;
        /// <summary>
        /// Set by the first drag after a down. It decides whether up sends OnEndDrag, and both down
        /// and up reset it.
        /// </summary>
        private static bool dragging;

        // Reads commands until quit or the end of input.
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            // Execute returns false only for quit, so any other line, even a failing one, keeps
            // the loop reading.
            while ((line = input.ReadLine()) != null)
            {
                if (!Execute(line, output))
                {
                    break;
                }
            }
        }

        // Runs one command; false for quit.
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            // Blank and comment lines return before the final Frame, so they advance no time.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            // A null separator array splits on whitespace, and the count of 2 keeps the remainder
            // whole; for example "type Login.name John Smith" gives "type" and "Login.name John
            // Smith".
            string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            // Exceptions thrown by click, type or touch are reported as one error line, and the
            // frame at the end still runs.
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        float seconds;
                        if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        {
                            output.WriteLine("error: wait needs seconds");
                            return true;
                        }
                        // The frame count is seconds divided by Step, rounded, with a minimum of
                        // one; "wait 0.5" gives 15 frames, and "wait 0" or a negative value gives
                        // 1.
                        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Step)); i < n; i++)
                        {
                            Frame();
                        }
                        // wait, show and unknown commands return here and skip the extra Frame
                        // after the switch.
                        return true;
                    case "show":
                        Show(output);
                        return true;
                    case "click":
                        Click(rest, output);
                        break;
                    case "type":
                        Type(rest, output);
                        break;
                    case "touch":
                        Touch(rest, output);
                        break;
                    default:
                        output.WriteLine("error: unknown command '" + words[0] + "'");
                        return true;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            // This frame lets the click, type or touch take effect before the next line is read.
            Frame();
            return true;
        }

        // Runs one frame, then lets the touch that began (or ended) in it go on as held (or lifted).
        public static void Frame()
        {
            // After the tick, ended and cancelled touches are dropped and a Began touch becomes
            // Moved, so a touch from "touch down" reads as held in later frames until "touch up"
            // ends it. The mouse button reads as down for one frame only.
            EngineHost.Tick(Step);
            UnityEngine.Touch[] touches = Input.touches
                .Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { if (t.phase == TouchPhase.Began) t.phase = TouchPhase.Moved; return t; })
                .ToArray();
            Input.SetTouches(touches);
            Input.SetMouseButtonDown(0, false);
        }

        // The active scene, then every active Text.
        public static void Show(TextWriter output)
        {
            output.WriteLine("Scene: " + EngineHost.ActiveScene);
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                // Carriage returns are removed and newlines are escaped, so each Text stays on one
                // output line.
                output.WriteLine("Text " + text.gameObject.name + ": " + text.text.Replace("\r", "").Replace("\n", "\\n"));
            }
        }

        // click Component[#index|@objectName].Method [arg]   or   click button:ObjectName
        private static void Click(string rest, TextWriter output)
        {
            string[] parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                output.WriteLine("error: click needs Component.Method");
                return;
            }
            string target = parts[0];
            string arg = parts.Length > 1 ? parts[1].Trim() : null;
            if (target.StartsWith("button:"))
            {
                // The name is taken from the whole remainder after the prefix, not from the first
                // word, so "click button:Play Again" finds an object named "Play Again".
                string name = rest.Substring("button:".Length).Trim();
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
                if (button == null)
                {
                    output.WriteLine("error: no live button '" + name + "'");
                }
                else if (!button.interactable)
                {
                    output.WriteLine("error: button '" + name + "' is not interactable");
                }
                else
                {
                    // The listeners are invoked directly, without any pointer events or raycast.
                    button.onClick.Invoke();
                }
                return;
            }
            int dot = target.LastIndexOf('.');
            if (dot <= 0)
            {
                output.WriteLine("error: click needs Component.Method");
                return;
            }
            Component component = FindComponent(target.Substring(0, dot), output);
            if (component == null)
            {
                return;
            }
            string methodName = target.Substring(dot + 1);
            int argCount = arg == null ? 0 : 1;
            // Candidates come from the component's type and then each base type, and they must
            // accept argCount arguments with all remaining parameters optional. The shortest
            // parameter list wins, and OrderBy is stable, so ties go to the most derived type. For
            // "click Shop.Buy 3", Buy(int) wins over Buy(int, bool = false).
            MethodInfo method = Chain(component.GetType())
                .SelectMany(t => t.GetMethods(Members | BindingFlags.DeclaredOnly))
                .Where(m => m.Name == methodName)
                .Where(m => m.GetParameters().Length >= argCount && m.GetParameters().Skip(argCount).All(p => p.IsOptional))
                .OrderBy(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (method == null)
            {
                output.WriteLine("error: " + component.GetType().Name + " has no method " + methodName + " taking " + argCount + " argument(s)");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Only the first parameter gets the converted text. The others get their declared
                // defaults.
                args[i] = i < argCount ? Convert(arg, parameters[i].ParameterType) : parameters[i].DefaultValue;
            }
            Invoke(component, method, args);
        }

        /// <summary>
        /// Yields the type itself, then each base type up to object.
        /// </summary>
        private static IEnumerable<System.Type> Chain(System.Type type)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                yield return t;
            }
        }

        // type Component[#index|@objectName].field text
        private static void Type(string rest, TextWriter output)
        {
            string[] parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            int dot = parts.Length == 0 ? -1 : parts[0].LastIndexOf('.');
            if (dot <= 0)
            {
                output.WriteLine("error: type needs Component.field text");
                return;
            }
            Component component = FindComponent(parts[0].Substring(0, dot), output);
            if (component == null)
            {
                return;
            }
            string fieldName = parts[0].Substring(dot + 1);
            object value = null;
            bool found = false;
            // The search stops at the first level of the hierarchy that declares either member,
            // and on the same level a field takes precedence over a property.
            for (System.Type t = component.GetType(); t != null && !found; t = t.BaseType)
            {
                FieldInfo field = t.GetField(fieldName, Members | BindingFlags.DeclaredOnly);
                PropertyInfo property = field == null ? t.GetProperty(fieldName, Members | BindingFlags.DeclaredOnly) : null;
                if (field != null || property != null)
                {
                    found = true;
                    value = field != null ? field.GetValue(component) : property.GetValue(component);
                }
            }
            // The cast gives null both when the member holds another type and when it holds null,
            // so both cases get the "holds no InputField" error.
            InputField input = value as InputField;
            if (!found)
            {
                output.WriteLine("error: " + component.GetType().Name + " has no field " + fieldName);
            }
            else if (input == null)
            {
                output.WriteLine("error: " + component.GetType().Name + "." + fieldName + " holds no InputField");
            }
            else
            {
                // Everything after the field spec becomes the text, and a missing text clears the
                // field.
                input.text = parts.Length > 1 ? parts[1] : "";
            }
        }

        // touch Component[#index|@objectName] down|drag|up x y
        private static void Touch(string rest, TextWriter output)
        {
            // Exactly four whitespace-separated words are required, so the component spec cannot
            // contain spaces here.
            string[] parts = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            float x = 0f, y = 0f;
            if (parts.Length != 4
                || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                output.WriteLine("error: touch needs Component down|drag|up x y");
                return;
            }
            Component component = FindComponent(parts[0], output);
            if (component == null)
            {
                return;
            }
            // Events go to this object and its parents. x and y only set the pointer and the Input
            // touch; no raycast picks a target.
            GameObject go = component.gameObject;
            Vector2 position = new Vector2(x, y);
            switch (parts[1])
            {
                case "down":
                    // The new pointer event is eligible for a click until the first drag clears
                    // that.
                    pointer = new PointerEventData(null) { pointerId = 0, position = position, eligibleForClick = true };
                    dragging = false;
                    SetTouch(position, TouchPhase.Began);
                    // Frame later turns this Began touch into Moved and clears the mouse button.
                    Input.SetMouseButtonDown(0, true);
                    Send<IPointerDownHandler>(go, h => h.OnPointerDown(pointer));
                    break;
                case "drag":
                    if (pointer == null)
                    {
                        output.WriteLine("error: touch drag before down");
                        return;
                    }
                    pointer.position = position;
                    SetTouch(position, TouchPhase.Moved);
                    // Only the first drag of a gesture sends OnBeginDrag, and it cancels the click
                    // that up would otherwise send.
                    if (!dragging)
                    {
                        dragging = true;
                        pointer.eligibleForClick = false;
                        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(pointer));
                    }
                    Send<IDragHandler>(go, h => h.OnDrag(pointer));
                    break;
                case "up":
                    if (pointer == null)
                    {
                        output.WriteLine("error: touch up before down");
                        return;
                    }
                    // The event is kept in a local before pointer is cleared, so the handlers
                    // below still get it, while any later drag or up without a new down reports an
                    // error.
                    PointerEventData data = pointer;
                    data.position = position;
                    pointer = null;
                    SetTouch(position, TouchPhase.Ended);
                    // Handlers receive up first, then click (only if nothing was dragged), then
                    // end-drag.
                    Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                    if (data.eligibleForClick)
                    {
                        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                    }
                    if (dragging)
                    {
                        Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
                    }
                    dragging = false;
                    break;
                default:
                    output.WriteLine("error: touch needs down, drag or up");
                    break;
            }
        }

        private static void SetTouch(Vector2 position, TouchPhase phase)
        {
            // Replaces all simulated touches with a single finger 0.
            Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = position, phase = phase });
        }

        // Sends the event to the handlers on the object, or else on its nearest parent that has one (as Unity's event system does).
        private static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            // The search stops at the first object that has any T component, even if every one of
            // those is inactive or disabled and so gets skipped.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length > 0)
                {
                    foreach (T handler in handlers)
                    {
                        if (handler is Behaviour b && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        // A throwing handler is recorded and logged, and the remaining handlers
                        // are still called.
                        try
                        {
                            call(handler);
                        }
                        catch (Exception e)
                        {
                            EngineHost.Exceptions.Add(e);
                            EngineHost.Log?.Invoke("Exception: " + e);
                        }
                    }
                    return;
                }
            }
        }

        // "Type", "Type#index" (0 = the first live one) or "Type@objectName": a live (active, enabled) component.
        public static Component FindComponent(string spec, TextWriter output)
        {
            string typeName = spec;
            string objectName = null;
            int index = 0;
            int at = spec.IndexOf('@');
            int hash = spec.IndexOf('#');
            // '@' is checked before '#', so "Slot@Row#1" looks for an object named "Row#1". Each
            // marker needs a type name before it.
            if (at > 0)
            {
                typeName = spec.Substring(0, at);
                objectName = spec.Substring(at + 1);
            }
            else if (hash > 0)
            {
                typeName = spec.Substring(0, hash);
                // "Slot#2" selects the third live Slot. A negative index parses here but is
                // rejected by the range check below.
                if (!int.TryParse(spec.Substring(hash + 1), out index))
                {
                    output.WriteLine("error: bad index in '" + spec + "'");
                    return null;
                }
            }
            System.Type type = FindType(typeName);
            if (type == null)
            {
                output.WriteLine("error: no component type '" + typeName + "'");
                return null;
            }
            // The index counts positions in the array returned by FindObjectsOfType, filtered by
            // object name when '@' was given.
            Component[] live = UnityEngine.Object.FindObjectsOfType(type).OfType<Component>().ToArray();
            if (objectName != null)
            {
                live = live.Where(c => c.gameObject.name == objectName).ToArray();
            }
            if (index < 0 || index >= live.Length)
            {
                output.WriteLine("error: no live " + spec + " (" + live.Length + " found)");
                return null;
            }
            return live[index];
        }

        // A component type by its name: the game's own first, then the engine's, then any other loaded assembly's.
        public static System.Type FindType(string name)
        {
            Assembly project = Assembly.Load("Program");
            Assembly engine = typeof(Component).Assembly;
            IEnumerable<System.Type> types = new[] { project, engine }
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != project && a != engine && !a.IsDynamic))
                .SelectMany(Types)
                .Where(t => typeof(Component).IsAssignableFrom(t));
            // An exact-case match in any assembly wins over a case-insensitive one. Within each
            // pass, the "Program" assembly comes first, then the engine, then the rest.
            return types.FirstOrDefault(t => t.Name == name) ?? types.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<System.Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the types that did load are still searched.
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Enum names are parsed ignoring case. GameObject and component arguments resolve by
        /// object name and give null when no live object matches. Other types go through ChangeType
        /// with the invariant culture, so "1.5" becomes a float, and bad text throws to Execute's
        /// error line.
        /// </summary>
        private static object Convert(string arg, System.Type type)
        {
            if (type == typeof(string))
            {
                return arg;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, arg, true);
            }
            if (type == typeof(GameObject))
            {
                return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == arg);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return UnityEngine.Object.FindObjectsOfType(type).OfType<Component>().FirstOrDefault(c => c.gameObject.name == arg);
            }
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        // Calls the handler as a Button's listener would; a coroutine it returns is started, and an exception is logged.
        private static void Invoke(Component component, MethodInfo method, object[] args)
        {
            try
            {
                // A static method is called with no target.
                object result = method.Invoke(method.IsStatic ? null : component, args);
                // A returned IEnumerator is started as a coroutine only when the component is a
                // MonoBehaviour; otherwise the result is dropped.
                if (result is IEnumerator routine && component is MonoBehaviour m)
                {
                    m.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Exceptions.Add(e.InnerException);
                EngineHost.Log?.Invoke("Exception: " + e.InnerException);
            }
        }
    }
}
