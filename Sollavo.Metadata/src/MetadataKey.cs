/*
 * Defines typed metadata keys and a process-wide registry that finds them by reflection. When the
 * registry is first used, it scans every assembly already loaded for
 * MetadataKeyProviderClassAttribute and reads the static MetadataKey-derived fields of each named
 * provider type. It stores those keys by name, ignoring case. Assemblies loaded later are scanned
 * from the AssemblyLoad event, and their new keys are also pushed to OnKeysRegistered subscribers.
 * The typed subclasses wrap the object-based base members with casts to T.
 */
namespace Sollavo.Metadata;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;

internal static class Extensions
{
    [DebuggerStepThrough]
    public static MetadataKey ThrowIfKeyNotFound(this MetadataKey key, string keyName)
    {
        if (key == null)
            throw new ArgumentException("There is no registered key called ", keyName);

        return key;
    }

    [DebuggerStepThrough]
    public static void ThrowIfCouldNotConvert(this bool conversionSuccessful)
    {
        if (!conversionSuccessful)
            throw new ArgumentException("Can not convert the value to type");
    }
}

public class MetadataKey<T> : MetadataKey
{
    public new T DefaultValue
    {
        get { return (T)base.DefaultValue; }
    }

    public new T CloneValue(T initial)
    {
        return (T)base.CloneValue(initial);
    }

    public MetadataKey(string name, T defaultValue = default(T), bool isPersistent = true, Func<T, T> cloneValue = null, bool isRoaming = false)
        : base(name, typeof(T), defaultValue, isPersistent, cloneValue == null ? null : new Func<object, object>(o => cloneValue((T)o)))
    {
        IsRoaming = isRoaming;
    }

    /// <summary>
    /// A roaming preference follows the user from machine to machine.
    /// </summary>
    public bool IsRoaming { get; }

    /// <summary>
    /// Routes the typed getter and setter through object-typed delegates, casting the stored object
    /// back to T on writes.
    /// </summary>
    protected MetadataKey(string name, Func<IMetadata, T> getValue, Action<IMetadata, T> setValue)
        : base(name, typeof(T), new Func<IMetadata, object>(metadata => getValue(metadata)), new Action<IMetadata, object>((metadata, o) => setValue(metadata, (T)o)))
    {
    }
}

public class DelegateMetadataKey<T> : MetadataKey<T>
{
    public Func<IMetadata, T> GetValue { get; private set; }
    public Action<IMetadata, T> SetValue { get; private set; }

    public DelegateMetadataKey(string name, Func<IMetadata, T> getValue, Action<IMetadata, T> setValue) : base(name, getValue, setValue)
    {
        GetValue = getValue;
        SetValue = setValue;
    }
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public class MetadataKeyProviderClassAttribute : Attribute
{
    public MetadataKeyProviderClassAttribute(Type providerType)
    {
        this.ProviderType = providerType;
    }

    public Type ProviderType { get; private set; }
}

public static class MetadataKeyRegistry
{
    /// <summary>
    /// Names are compared ignoring case, so "Color" and "color" are treated as the same key and
    /// collide.
    /// </summary>
    private static readonly ConcurrentDictionary<string, MetadataKey> AllRegisteredKeys = new ConcurrentDictionary<string, MetadataKey>(StringComparer.OrdinalIgnoreCase);
    private static readonly Subject<IEnumerable<MetadataKey>> KeysRegistered = new Subject<IEnumerable<MetadataKey>>();

    static MetadataKeyRegistry()
    {
        Action<Assembly, bool> registerKeysFromAssembly = (assembly, notify) =>
        {
            var newKeys = (from type in GetProviders(assembly)
                           from key in GetMetadataKeysFromType(type)
                           select key).ToList();

            newKeys.ForEach(key =>
            {
                // A duplicate name throws partway through the list, so keys added before it stay
                // registered and no notification is sent for that batch.
                if (!AllRegisteredKeys.TryAdd(key.Name, key))
                    throw new ArgumentException("A MetadataKey with the same name already exists.", key.Name);
            });

            if (notify)
                KeysRegistered.OnNext(newKeys);
        };

        // Initial keys are registered without notifying, since reading OnKeysRegistered itself
        // runs this constructor first, so no subscriber can exist yet.
        AppDomain.CurrentDomain.GetAssemblies().ToList().ForEach(assembly => registerKeysFromAssembly(assembly, false));
        // Keys from later assemblies reach subscribers as one batch per assembly.
        AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => registerKeysFromAssembly(args.LoadedAssembly, true);
    }

    private static IEnumerable<Type> GetProviders(ICustomAttributeProvider asm)
    {
        // An assembly may name several provider types because the attribute allows multiple uses.
        return asm.GetCustomAttributes(typeof(MetadataKeyProviderClassAttribute), true).OfType<MetadataKeyProviderClassAttribute>().Select(attr => attr.ProviderType);
    }

    private static IEnumerable<MetadataKey> GetMetadataKeysFromType(Type type)
    {
        List<Tuple<MetadataKey, string>> keys = new List<Tuple<MetadataKey, string>>();
        // GetFields() returns public instance and static fields; the union adds non-public static
        // ones, and non-static fields are filtered out below.
        FieldInfo[] fields = type.GetFields().Union(type.GetFields(BindingFlags.Static | BindingFlags.NonPublic)).ToArray();

        if (fields.Length == 0)
            return Enumerable.Empty<MetadataKey>();

        var mtdType = typeof(MetadataKey);
        // IsSubclassOf is strict, so a field declared as plain MetadataKey is skipped while
        // MetadataKey<T> fields qualify. Only the first TypeConverterAttribute on a field is used,
        // and GetValue(null) reads the static field's current value.
        keys.AddRange((from fi in fields
                       where fi.IsStatic && fi.FieldType.IsSubclassOf(mtdType)
                       select new { fi, typeConverter = fi.GetCustomAttributes(typeof(TypeConverterAttribute), false).OfType<TypeConverterAttribute>().Select(a => a.ConverterTypeName).FirstOrDefault() }
                        into a
                       select new { a, metadataKey = (MetadataKey)a.fi.GetValue(null) }
                        into a
                       select new Tuple<MetadataKey, string>(a.metadataKey, a.a.typeConverter)));


        keys.ForEach(i =>
        {
            if (!string.IsNullOrWhiteSpace(i.Item2))
            {
                // If the converter type name cannot be resolved, Type.GetType returns null and the
                // key simply keeps no converter.
                var converterType = Type.GetType(i.Item2);
                if (converterType != null)
                    i.Item1.TypeConverter = (TypeConverter)Activator.CreateInstance(converterType);
            }
        });

        return (from i in keys select i.Item1).ToList();
    }

    public static IObservable<IEnumerable<MetadataKey>> OnKeysRegistered
    {
        get { return KeysRegistered; }
    }

    [DebuggerStepThrough]
    public static IEnumerable<MetadataKey> GetAllRegisteredKeys()
    {
        // Returns a copied list, so later registrations do not change what a caller is iterating.
        return AllRegisteredKeys.Values.ToList();
    }

    [DebuggerStepThrough]
    public static MetadataKey FindRegisteredKey(string name)
    {
        MetadataKey result;
        // Returns null for an unknown name; callers can chain ThrowIfKeyNotFound to turn that into
        // an exception.
        return AllRegisteredKeys.TryGetValue(name, out result) ? result : null;
    }
}
