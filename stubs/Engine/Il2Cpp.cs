// Stand-in for Unhollower (UnhollowerBaseLib, UnhollowerRuntimeLib) and the Il2CppSystem types the
// mod names (the IL2CPP runtime and Unhollower's generated assemblies are not available here).
// Il2Cpp objects are ordinary managed objects; delegates wrap a System.Delegate; collections wrap
// the BCL ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnhollowerBaseLib
{
    /// <summary>Base of every Il2Cpp-backed object. Pointer is a unique non-zero handle.</summary>
    public class Il2CppObjectBase
    {
        private static long nextPointer;
        private readonly long pointer = Interlocked.Increment(ref nextPointer);

        public IntPtr Pointer => new IntPtr(pointer);

        /// <summary>Returns this object as T; throws InvalidCastException when it is not a T.</summary>
        public T Cast<T>() where T : Il2CppObjectBase
        {
            if (this is T t) return t;
            throw new InvalidCastException("Can't cast object of type " + GetType().Name + " to type " + typeof(T).Name);
        }
    }

    /// <summary>An Il2Cpp array: fixed length, indexable, enumerable.</summary>
    public abstract class Il2CppArrayBase<T> : Il2CppSystem.Object, IEnumerable<T>
    {
        protected readonly T[] items;
        protected Il2CppArrayBase(T[] items) { this.items = items ?? new T[0]; }
        public int Length => items.Length;
        public int Count => items.Length;
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        public static implicit operator T[](Il2CppArrayBase<T> array) => array?.items;
    }

    public class Il2CppReferenceArray<T> : Il2CppArrayBase<T> where T : Il2CppObjectBase
    {
        public Il2CppReferenceArray(long size) : base(new T[size]) { }
        public Il2CppReferenceArray(T[] items) : base((T[])items.Clone()) { }
        public static implicit operator Il2CppReferenceArray<T>(T[] items) => items == null ? null : new Il2CppReferenceArray<T>(items);
    }
}

namespace UnhollowerRuntimeLib
{
    public static class DelegateSupport
    {
        /// <summary>Wraps a managed delegate in the Il2Cpp delegate class TIl2Cpp; invoking it calls the delegate.</summary>
        public static TIl2Cpp ConvertDelegate<TIl2Cpp>(Delegate @delegate) where TIl2Cpp : Il2CppSystem.Delegate
        {
            if (@delegate == null) return null;
            var result = (TIl2Cpp)Activator.CreateInstance(typeof(TIl2Cpp), true);
            result.Managed = Il2CppSystem.Delegate.Adapt(@delegate, result.ManagedType);
            return result;
        }
    }

    public static class Il2CppType
    {
        public static Il2CppSystem.Type Of<T>() => Il2CppSystem.Type.From(typeof(T));
        public static Il2CppSystem.Type From(Type type) => Il2CppSystem.Type.From(type);
    }
}

namespace Il2CppSystem
{
    public class Object : UnhollowerBaseLib.Il2CppObjectBase
    {
        /// <summary>Shallow copy (Il2CppSystem.Object exposes MemberwiseClone publicly).</summary>
        public new Object MemberwiseClone() => (Object)base.MemberwiseClone();

        public Type GetIl2CppType() => Type.From(GetType());
    }

    /// <summary>Il2Cpp view of a type; carries the CLR type so component searches can match by it.</summary>
    public class Type : Object
    {
        private static readonly Dictionary<System.Type, Type> cache = new Dictionary<System.Type, Type>();
        internal System.Type Managed { get; private set; }

        public string Name => Managed.Name;
        public string FullName => Managed.FullName;
        public override string ToString() => Managed.FullName;

        internal static Type From(System.Type type)
        {
            if (type == null) return null;
            lock (cache)
            {
                if (!cache.TryGetValue(type, out var t)) cache[type] = t = new Type { Managed = type };
                return t;
            }
        }
    }

    /// <summary>An Il2Cpp delegate: wraps a managed delegate of the signature given by ManagedType.</summary>
    public abstract class Delegate : Object
    {
        internal System.Delegate Managed;
        internal abstract System.Type ManagedType { get; }

        /// <summary>Like System.Delegate.Combine: null-tolerant, and the result calls a then b.</summary>
        public static Delegate Combine(Delegate a, Delegate b)
        {
            if (a == null) return b;
            if (b == null) return a;
            var result = (Delegate)Activator.CreateInstance(a.GetType(), true);
            result.Managed = System.Delegate.Combine(a.Managed, Adapt(b.Managed, a.ManagedType));
            return result;
        }

        /// <summary>Rebinds a managed delegate (each of its invocation targets) to the given delegate type.</summary>
        internal static System.Delegate Adapt(System.Delegate d, System.Type type)
        {
            if (d == null || d.GetType() == type) return d;
            return System.Delegate.Combine(d.GetInvocationList()
                .Select(x => System.Delegate.CreateDelegate(type, x.Target, x.Method)).ToArray());
        }

        internal static TWrapper Wrap<TWrapper>(System.Delegate d) where TWrapper : Delegate, new()
            => d == null ? null : new TWrapper { Managed = d };
    }

    public abstract class MulticastDelegate : Delegate { }

    public sealed class Action : MulticastDelegate
    {
        internal override System.Type ManagedType => typeof(System.Action);
        public void Invoke() => ((System.Action)Managed)?.Invoke();
        public static implicit operator Action(System.Action a) => Wrap<Action>(a);
    }

    public sealed class Action<T> : MulticastDelegate
    {
        internal override System.Type ManagedType => typeof(System.Action<T>);
        public void Invoke(T arg) => ((System.Action<T>)Managed)?.Invoke(arg);
        public static implicit operator Action<T>(System.Action<T> a) => Wrap<Action<T>>(a);
    }

    public sealed class Action<T1, T2, T3> : MulticastDelegate
    {
        internal override System.Type ManagedType => typeof(System.Action<T1, T2, T3>);
        public void Invoke(T1 arg1, T2 arg2, T3 arg3) => ((System.Action<T1, T2, T3>)Managed)?.Invoke(arg1, arg2, arg3);
        public static implicit operator Action<T1, T2, T3>(System.Action<T1, T2, T3> a) => Wrap<Action<T1, T2, T3>>(a);
    }
}

namespace Il2CppSystem.Collections.Generic
{
    /// <summary>Implemented by the collections so Object.Instantiate can give a clone its own copy.</summary>
    internal interface IStandInCopyable
    {
        object CopyWith(Func<object, object> remap);
    }

    public class List<T> : Il2CppSystem.Object, IEnumerable<T>, IStandInCopyable
    {
        private readonly System.Collections.Generic.List<T> items;
        public List() { items = new System.Collections.Generic.List<T>(); }
        public List(IEnumerable<T> collection) { items = new System.Collections.Generic.List<T>(collection); }

        public int Count => items.Count;
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public void Add(T item) => items.Add(item);
        public bool Remove(T item) => items.Remove(item);
        public bool Contains(T item) => items.Contains(item);
        public void Clear() => items.Clear();
        public T[] ToArray() => items.ToArray();
        public System.Collections.Generic.List<T>.Enumerator GetEnumerator() => items.GetEnumerator();
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        object IStandInCopyable.CopyWith(Func<object, object> remap) => new List<T>(items.Select(x => (T)remap(x)));
    }

    /// <summary>A key/value pair; a class in Il2Cpp, so it can be null.</summary>
    public class KeyValuePair<TKey, TValue> : Il2CppSystem.Object
    {
        public KeyValuePair(TKey key, TValue value) { Key = key; Value = value; }
        public TKey Key { get; }
        public TValue Value { get; }
    }

    public class Dictionary<TKey, TValue> : Il2CppSystem.Object, IEnumerable<KeyValuePair<TKey, TValue>>, IStandInCopyable
    {
        private readonly System.Collections.Generic.Dictionary<TKey, TValue> items = new System.Collections.Generic.Dictionary<TKey, TValue>();

        public int Count => items.Count;
        public TValue this[TKey key] { get => items[key]; set => items[key] = value; }
        public void Add(TKey key, TValue value) => items.Add(key, value);
        public bool Remove(TKey key) => items.Remove(key);
        public bool ContainsKey(TKey key) => items.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);
        public void Clear() => items.Clear();
        public IEnumerable<TKey> Keys => items.Keys;
        public IEnumerable<TValue> Values => items.Values;

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (var pair in items.ToArray()) yield return new KeyValuePair<TKey, TValue>(pair.Key, pair.Value);
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        object IStandInCopyable.CopyWith(Func<object, object> remap)
        {
            var copy = new Dictionary<TKey, TValue>();
            foreach (var pair in items) copy.items[(TKey)remap(pair.Key)] = (TValue)remap(pair.Value);
            return copy;
        }
    }

    public class HashSet<T> : Il2CppSystem.Object, IEnumerable<T>, IStandInCopyable
    {
        private readonly System.Collections.Generic.HashSet<T> items = new System.Collections.Generic.HashSet<T>();

        public int Count => items.Count;
        public bool Add(T item) => items.Add(item);
        public bool Remove(T item) => items.Remove(item);
        public bool Contains(T item) => items.Contains(item);
        public void Clear() => items.Clear();
        /// <summary>Enumerates a snapshot, so the set may change while it is walked.</summary>
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items.ToArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        object IStandInCopyable.CopyWith(Func<object, object> remap)
        {
            var copy = new HashSet<T>();
            foreach (var item in items) copy.items.Add((T)remap(item));
            return copy;
        }
    }
}

namespace Il2CppSystem.IO
{
    public abstract class Stream : Il2CppSystem.Object, IDisposable
    {
        public abstract long Length { get; }
        public abstract void Write(byte[] buffer, int offset, int count);
        public virtual void Close() { }
        public void Dispose() => Close();
    }

    public class MemoryStream : Stream
    {
        private readonly System.IO.MemoryStream inner = new System.IO.MemoryStream();
        public override long Length => inner.Length;
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
        public byte[] ToArray() => inner.ToArray();
        public override void Close() => inner.Close();
    }
}

namespace Il2CppSystem.Runtime.Serialization.Formatters.Binary
{
    /// <summary>
    /// Writes a deterministic byte stream for an object graph: a header, then for every object its
    /// type name and fields (primitives at their size, strings as UTF-8, arrays element by element).
    /// Like the real formatter it refuses engine objects (not serializable).
    /// </summary>
    public class BinaryFormatter : Il2CppSystem.Object
    {
        public void Serialize(Il2CppSystem.IO.Stream serializationStream, Il2CppSystem.Object graph)
        {
            if (serializationStream == null) throw new ArgumentNullException(nameof(serializationStream));
            if (graph == null) throw new ArgumentNullException(nameof(graph));
            var output = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(output);
            writer.Write(new byte[17]);
            WriteValue(writer, graph, new System.Collections.Generic.HashSet<object>(ReferenceEqualityComparer.Instance));
            writer.Write((byte)11);
            var bytes = output.ToArray();
            serializationStream.Write(bytes, 0, bytes.Length);
        }

        private static void WriteValue(System.IO.BinaryWriter writer, object value, System.Collections.Generic.HashSet<object> seen)
        {
            switch (value)
            {
                case null: writer.Write((byte)10); return;
                case string s: writer.Write(s); return;
                case bool b: writer.Write(b); return;
                case byte b: writer.Write(b); return;
                case short v: writer.Write(v); return;
                case int v: writer.Write(v); return;
                case long v: writer.Write(v); return;
                case float v: writer.Write(v); return;
                case double v: writer.Write(v); return;
                case Enum e: writer.Write(Convert.ToInt64(e)); return;
                case UnityEngine.Object _:
                case System.Delegate _:
                case Il2CppSystem.Delegate _:
                    throw new System.Runtime.Serialization.SerializationException("Type " + value.GetType().FullName + " is not marked as serializable.");
            }
            if (!value.GetType().IsValueType && !seen.Add(value)) { writer.Write(0); return; }
            if (value is Array array)
            {
                writer.Write(array.Length);
                foreach (var item in array) WriteValue(writer, item, seen);
                return;
            }
            if (value is IEnumerable enumerable)
            {
                foreach (var item in enumerable) WriteValue(writer, item, seen);
                return;
            }
            writer.Write(value.GetType().FullName);
            for (var type = value.GetType(); type != null && type != typeof(Il2CppSystem.Object) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    WriteValue(writer, field.GetValue(value), seen);
        }
    }
}
