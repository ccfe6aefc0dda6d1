/*
 * Drives the game from standard input. Main builds the scene, takes one host step, then hands each
 * line to Run until ReadLine returns null at the end of input. Run dispatches on the first word:
 * wait and key go to Host, call reaches a member by reflection through Call, Access and Convert,
 * and screen prints the tree of every active root through Print. A line that matches no form,
 * including a known word with the wrong word count, prints the usage.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds the scene, runs its first frame, then reads one command a line
/// until the input ends.
/// </summary>
public static class Program
{
    const string Usage = "commands: wait SECONDS | key KEYCODE | call TARGET MEMBER [ARGS] | screen";

    public static void Main()
    {
        // UTF-8 output lets texts with characters outside ASCII print unchanged.
        Console.OutputEncoding = Encoding.UTF8;
        Scene.Build();
        // This step comes before any input is read, so the first frame has run when the first
        // command arrives.
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Run(string line)
    {
        // Repeated spaces make no empty words, so "wait  2" still has two words; a blank line
        // gives none and is skipped.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // The seconds parse with the invariant culture, so "0.5" works whatever the system locale;
        // text that is not a number throws out of Run and Main.
        if (words[0] == "wait" && words.Length == 2)
            Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "key" && words.Length == 2)
        {
            // Key names match ignoring case, so "key space" gives KeyCode.Space, and an unknown
            // name throws; the step after the press lets a frame see it.
            Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
            Host.Step();
        }
        else if (words[0] == "call" && words.Length >= 3)
            Call(words[1], words[2], words.Skip(3).ToArray());
        else if (words[0] == "screen")
            Host.Roots.Where(o => o.activeInHierarchy).ToList().ForEach(o => Print(o, ""));
        else
            Console.WriteLine(Usage);
    }

    // TARGET is an active object's name (its components are searched) or a class name (static members).
    static void Call(string targetName, string memberName, string[] args)
    {
        // GameObject.Find only finds active objects, so the name of an inactive one falls through
        // to the class search.
        var obj = GameObject.Find(targetName);
        // Components are tried in reverse of the order GetComponents returns them, so on the
        // canvas UIManager comes before RectTransform. Without an object, every type in the game's
        // assembly with that simple name is a target, with a null instance.
        var targets = obj != null
            ? obj.GetComponents<Component>().Select(c => (type: c.GetType(), instance: (object)c)).Reverse().ToArray()
            : typeof(GameDataManager).Assembly.GetTypes().Where(t => t.Name == targetName).Select(t => (type: t, instance: (object)null)).ToArray();
        // Only public members are reachable: instance ones on an object, static ones on a class.
        var flags = BindingFlags.Public | (obj != null ? BindingFlags.Instance : BindingFlags.Static);
        try
        {
            foreach (var (type, instance) in targets)
            {
                // Overloads are matched by parameter count alone; the first one whose arguments
                // all convert is invoked, and the return ends the search, so later components are
                // never tried.
                foreach (var method in type.GetMethods(flags).Where(m => m.Name == memberName && m.GetParameters().Length == args.Length))
                {
                    var values = Convert(args, method.GetParameters().Select(p => p.ParameterType).ToArray());
                    if (values == null)
                        continue;
                    var result = method.Invoke(instance, values);
                    if (method.ReturnType != typeof(void))
                        Console.WriteLine(result);
                    return;
                }
                // A field or property is used only when no method of that name could be called on
                // this type, and only with zero arguments (a read) or one (a write); otherwise the
                // next target is tried.
                var member = type.GetMember(memberName, flags).FirstOrDefault(m => m is FieldInfo || m is PropertyInfo);
                if (member != null && args.Length <= 1)
                {
                    Access(member, instance, args);
                    return;
                }
            }
            // Reached when no target had a member that fit, including when the name matched
            // nothing at all.
            Console.WriteLine("no " + memberName + " on " + targetName + " for " + args.Length + " argument(s)");
        }
        catch (TargetInvocationException e)
        {
            // Invoke and property access wrap the member's own exception, so the inner one is
            // printed; other exceptions are not caught here.
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }

    // Reads a field or property, or sets it when a value is given.
    static void Access(MemberInfo member, object instance, string[] args)
    {
        var field = member as FieldInfo;
        var property = member as PropertyInfo;
        // Call passes only fields or properties, so property is not null whenever field is.
        var type = field != null ? field.FieldType : property.PropertyType;
        if (args.Length == 1)
        {
            var value = Convert(args, new[] { type });
            if (value == null)
                Console.WriteLine("cannot read '" + args[0] + "' as " + type.Name);
            else if (field != null)
                field.SetValue(instance, value[0]);
            else
                property.SetValue(instance, value[0]);
        }
        // The value is read back after a set, so what prints is what the member now holds, not the
        // text that was given.
        Console.WriteLine(field != null ? field.GetValue(instance) : property.GetValue(instance));
    }

    static object[] Convert(string[] args, Type[] types)
    {
        try
        {
            // Strings pass as they are, enums parse by name ignoring case, and other types go
            // through ChangeType with the invariant culture: "2.5" for a float gives 2.5, while
            // "1" for a bool fails. Any of the listed failures makes the whole array null, which
            // Call takes as an overload that does not fit.
            return args.Select((arg, i) => types[i] == typeof(string) ? arg
                : types[i].IsEnum ? Enum.Parse(types[i], arg, true)
                : System.Convert.ChangeType(arg, types[i], CultureInfo.InvariantCulture)).ToArray();
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
        {
            return null;
        }
    }

    // The renderer's stand-in: active objects with their texts, line points, alphas, particles and states.
    static void Print(GameObject obj, string indent)
    {
        // One line per object: indent, name, then a note from each component that has something to
        // show.
        var shown = new StringBuilder(indent + obj.name);
        foreach (var component in obj.GetComponents<Component>())
        {
            // The else-if chain gives each component at most one note; a stopped ParticleSystem,
            // an interactable Button or an Animator with no state adds nothing.
            if (component is Text text)
                shown.Append(" \"" + text.text + "\"");
            else if (component is LineRenderer line)
                shown.Append(line.enabled ? " " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i))) : " (hidden)");
            else if (component is Image image)
                shown.Append(" alpha " + image.color.a.ToString("F2", CultureInfo.InvariantCulture));
            else if (component is ParticleSystem particles && particles.isPlaying)
                shown.Append(" (playing)");
            else if (component is Animator animator && animator.state != null)
                shown.Append(" [" + animator.state + "]");
            else if (component is Button button && !button.interactable)
                shown.Append(" (not interactable)");
            else if (component is SkinItemButton skinButton)
                shown.Append(" skin " + skinButton.skinID);
            else if (component is HorizontalLayoutGroup)
                shown.Append(" x " + ((RectTransform)obj.transform).anchoredPosition.x.ToString("F2", CultureInfo.InvariantCulture));
        }
        Console.WriteLine(shown);
        foreach (Transform child in obj.transform)
        {
            // Children are filtered by activeSelf, and the roots were already filtered by
            // activeInHierarchy, so every printed line is an active object; each level adds two
            // spaces of indent.
            if (child.gameObject.activeSelf)
                Print(child.gameObject, indent + "  ");
        }
    }
}
