// The start: which serialized fields of the game's components hold prefabs. The engine knows it from
// the asset a field points at; the data's blank placeholders do not, so the fields are found where
// the game's code hands their value to an instantiation: a parameter named as a prefab ("prefab",
// "widgetPrefab", UnityEngine.Object.Instantiate's "original"), read from the methods' IL.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityUtilities.Communication;

public static partial class GameData
{
    /// <summary>
    /// Keys, in the form Key gives, of every field whose value some method passes to a prefab
    /// parameter. It stays null until the first IsInstantiated call, which scans the whole assembly
    /// once, so every later call is only a set lookup.
    /// </summary>
    private static HashSet<string> instantiated;
    /// <summary>
    /// Every OpCode keyed by its Value. A two-byte code keeps its 0xFE prefix in the high byte of
    /// that short, which is the form FindInstantiatedFields builds from the IL bytes.
    /// </summary>
    private static readonly Dictionary<short, OpCode> opCodes = new Dictionary<short, OpCode>();

    /// <summary>True where the game's code instantiates the value of the field (or pools it as a prefab).</summary>
    private static bool IsInstantiated(FieldInfo field)
    {
        if (instantiated == null)
        {
            instantiated = new HashSet<string>();
            // The table must be complete before any method is scanned, since
            // FindInstantiatedFields stops reading a method at the first code it cannot find here.
            foreach (FieldInfo op in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                OpCode code = (OpCode)op.GetValue(null);
                opCodes[code.Value] = code;
            }
            Type[] types;
            try
            {
                types = typeof(GameContextComponent).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // GetTypes throws when some types cannot load, but the exception's Types array
                // still holds the loaded types, with nulls in place of the rest, so the scan goes
                // on over those.
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type type in types)
            {
                foreach (MethodBase method in type.GetMethods(Fields | BindingFlags.Static))
                {
                    FindInstantiatedFields(method);
                }
                foreach (MethodBase method in type.GetConstructors(Fields | BindingFlags.Static))
                {
                    FindInstantiatedFields(method);
                }
            }
        }
        // Lookup goes through Key, so a field read through a constructed generic type matches the
        // same field resolved from another method's IL.
        return instantiated.Contains(Key(field));
    }

    /// <summary>A field by its declaring class (generic classes by their definition) and name.</summary>
    private static string Key(FieldInfo field)
    {
        Type type = field.DeclaringType;
        // For example, a field named icon declared in Holder<T> and seen through Holder<int> keys
        // as "Holder`1.icon", the same key for every T.
        return (type.IsGenericType ? type.GetGenericTypeDefinition() : type).FullName + "." + field.Name;
    }

    /// <summary>
    /// Follows the evaluation stack through the method's IL, each value with the field it was read
    /// from (through locals and a component's gameObject or transform); a call's argument for a
    /// prefab parameter marks its field.
    /// </summary>
    private static void FindInstantiatedFields(MethodBase method)
    {
        byte[] il;
        try
        {
            // A method without a body, such as an abstract or extern one, gives no body here, and
            // that method is skipped.
            il = method.GetMethodBody()?.GetILAsByteArray();
        }
        catch (Exception e) when (e is InvalidOperationException || e is BadImageFormatException)
        {
            return;
        }
        if (il == null)
        {
            return;
        }
        Module module = method.Module;
        Type[] typeArguments = method.DeclaringType != null && method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
        Type[] methodArguments = method.IsGenericMethod ? method.GetGenericArguments() : null;
        // stack mirrors the evaluation stack, one entry per value, holding the field the value
        // came from or null when that is unknown. locals maps a local's index to the field last
        // stored in it.
        List<FieldInfo> stack = new List<FieldInfo>();
        Dictionary<int, FieldInfo> locals = new Dictionary<int, FieldInfo>();
        for (int i = 0; i < il.Length;)
        {
            // For example, the bytes FE 0C read as the short 0xFE0C and move i by 2, while the
            // single byte 7B reads as 0x7B and moves i by 1.
            short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
            i += il[i] == 0xFE ? 2 : 1;
            OpCode op;
            if (!opCodes.TryGetValue(value, out op))
            {
                // An unknown code means the reader no longer lines up with instruction boundaries,
                // so the rest of the method is dropped. Fields already marked stay marked.
                return;
            }
            // The four bytes are read before i moves past the operand. They are used only for
            // field and method tokens, which are always four bytes long.
            int operand = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
            i += OperandSize(op, il, i);
            MemberInfo member = null;
            if (op.OperandType == OperandType.InlineField || op.OperandType == OperandType.InlineMethod)
            {
                try
                {
                    member = module.ResolveMember(operand, typeArguments, methodArguments);
                }
                catch (Exception e) when (e is ArgumentException || e is BadImageFormatException || e is TypeLoadException || e is MissingMemberException)
                {
                    // If a token cannot be resolved, this instruction's pops and pushes are
                    // unknown, so every tracked value is dropped. The continue is correct because
                    // i is already past the operand.
                    stack.Clear();
                    continue;
                }
            }

            FieldInfo origin = null;
            int pops;
            int pushes;
            MethodBase called = member as MethodBase;
            if (called != null && (op == OpCodes.Call || op == OpCodes.Callvirt || op == OpCodes.Newobj))
            {
                ParameterInfo[] parameters = called.GetParameters();
                bool self = !called.IsStatic && op != OpCodes.Newobj;
                pops = parameters.Length + (self ? 1 : 0);
                for (int p = 0; p < parameters.Length; p++)
                {
                    // Arguments lie in order with the last one on top, so parameter p of n sits
                    // n-1-p below the top. For Instantiate(original, parent), n is 2, original is
                    // at depth 1 and parent is at depth 0.
                    FieldInfo argument = Peek(stack, parameters.Length - 1 - p);
                    string name = parameters[p].Name ?? "";
                    // For example, "original", "widgetPrefab" and "PrefabToSpawn" all match.
                    if (argument != null && (name == "original" || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        instantiated.Add(Key(argument));
                    }
                }
                MethodInfo info = called as MethodInfo;
                // A base constructor reached through call is not a MethodInfo, so it pushes
                // nothing, while newobj always pushes the new object.
                pushes = op == OpCodes.Newobj || info != null && info.ReturnType != typeof(void) ? 1 : 0;
                // Reading .gameObject or .transform from a component passes on that component's
                // field. So this.button.gameObject handed to Instantiate still marks button.
                if (self && parameters.Length == 0 && (called.Name == "get_gameObject" || called.Name == "get_transform"))
                {
                    origin = Peek(stack, 0);
                }
            }
            else if (op == OpCodes.Ldfld || op == OpCodes.Ldsfld)
            {
                pops = op == OpCodes.Ldfld ? 1 : 0;
                pushes = 1;
                FieldInfo field = member as FieldInfo;
                // Only fields of type GameObject or Component give an origin. Any other field
                // pushes null and so can never be marked.
                origin = field != null && (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType)) ? field : null;
            }
            else if (LocalIndex(op, il, i) >= 0 && op.Name.StartsWith("st"))
            {
                // Storing a value with no known origin records null, which overwrites any field
                // the local held before.
                locals[LocalIndex(op, il, i)] = Peek(stack, 0);
                pops = 1;
                pushes = 0;
            }
            else if (LocalIndex(op, il, i) >= 0 && op.Name.StartsWith("ldloc") && !op.Name.StartsWith("ldloca"))
            {
                // A local that was never stored leaves origin null.
                locals.TryGetValue(LocalIndex(op, il, i), out origin);
                pops = 0;
                pushes = 1;
            }
            else if (op == OpCodes.Dup)
            {
                origin = Peek(stack, 0);
                pops = 0;
                pushes = 1;
            }
            else
            {
                // Any other instruction's pushes carry no origin.
                pops = Count(op.StackBehaviourPop.ToString(), "Pop");
                pushes = Count(op.StackBehaviourPush.ToString(), "Push");
            }
            // No more entries are removed than the stack holds, so extra pops after a clear only
            // empty it.
            stack.RemoveRange(Math.Max(0, stack.Count - pops), Math.Min(pops, stack.Count));
            for (int p = 0; p < pushes; p++)
            {
                stack.Add(origin);
            }
            // The next instruction can be reached from elsewhere after a jump, a return or a
            // throw, so the tracked stack no longer describes it. Locals are kept across this
            // point.
            if (op.FlowControl == FlowControl.Branch || op.FlowControl == FlowControl.Return || op.FlowControl == FlowControl.Throw)
            {
                stack.Clear();
            }
        }
    }

    private static FieldInfo Peek(List<FieldInfo> stack, int fromTop)
    {
        return fromTop < stack.Count ? stack[stack.Count - 1 - fromTop] : null;
    }

    /// <summary>Values a stack behaviour takes or gives: "Pop0" none, "Popi_popi" two, "Varpop" none here.</summary>
    private static int Count(string behaviour, string kind)
    {
        // For example, "Popref_popi_popi" splits into 3 parts and "Push1_push1" into 2. Calls
        // never reach this count, because they are handled above.
        if (!behaviour.StartsWith(kind) || behaviour.EndsWith("0"))
        {
            return 0;
        }
        return behaviour.Split('_').Length;
    }

    /// <summary>The local a ldloc/stloc form names (-1 for other instructions); i is past its operand.</summary>
    private static int LocalIndex(OpCode op, byte[] il, int i)
    {
        string name = op.Name;
        // ldloca pushes an address, not the local's value, so it is excluded.
        if (!(name.StartsWith("ldloc") || name.StartsWith("stloc")) || name.StartsWith("ldloca"))
        {
            return -1;
        }
        if (name.Length == 7 && char.IsDigit(name[6]))
        {
            // The short forms keep the index as their seventh character, so "stloc.2" gives 2.
            return name[6] - '0';
        }
        // For example, stloc.s 5 is the bytes 13 05 with i just after the 05, so the index is il[i
        // - 1], which is 5. The long forms take the two bytes before i.
        return op.OperandType == OperandType.ShortInlineVar ? il[i - 1] : BitConverter.ToUInt16(il, i - 2);
    }

    private static int OperandSize(OpCode op, byte[] il, int i)
    {
        // The size must be exact, or every later opcode is misread. The default of 4 covers
        // tokens, four-byte integers and floats, and long branch targets.
        switch (op.OperandType)
        {
            case OperandType.InlineNone: return 0;
            case OperandType.ShortInlineBrTarget:
            case OperandType.ShortInlineI:
            case OperandType.ShortInlineVar: return 1;
            case OperandType.InlineVar: return 2;
            case OperandType.InlineI8:
            case OperandType.InlineR: return 8;
            // A switch has a four-byte count followed by that many four-byte targets, so a count
            // of 3 spans 16 bytes.
            case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, i);
            default: return 4;
        }
    }
}
