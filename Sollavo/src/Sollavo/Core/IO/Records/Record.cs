using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sollavo.Core.IO.Records
{
	/// <summary>
	/// Writes and reads versioned records. A record type carries one <see cref="RecordAttribute" />
	/// per version, naming its type id and its serializer; an interface may carry them for the
	/// types listed in <see cref="RecordAttribute.RecordTypes" />. Every record starts with a
	/// <see cref="RecordTypeHeader" />, so a reader finds the type and version from the data.
	/// </summary>
	public static class Record
	{
		private sealed class RecordInfo
		{
			public RecordInfo(Type declaringType, RecordAttribute attribute)
			{
				DeclaringType = declaringType;
				Attribute = attribute;
			}

			public Type DeclaringType { get; }

			public RecordAttribute Attribute { get; }
		}

		private static readonly object SyncRoot = new object();
		private static readonly Dictionary<(int, int), RecordInfo> RecordsById = new Dictionary<(int, int), RecordInfo>();
		private static readonly HashSet<Assembly> ScannedAssemblies = new HashSet<Assembly>();
		private static readonly ConcurrentDictionary<Type, IRecordSerializer> Serializers = new ConcurrentDictionary<Type, IRecordSerializer>();
		private static readonly ConcurrentDictionary<(int, int), List<RecordFieldInfoAttribute>> FieldCache = new ConcurrentDictionary<(int, int), List<RecordFieldInfoAttribute>>();

		#region type lookup

		/// <summary>
		/// The record attributes that apply to a type: its own, and those on its interfaces that
		/// name the type (or name no types at all).
		/// </summary>
		private static IEnumerable<RecordInfo> GetRecordInfos(Type type)
		{
			foreach (var attribute in type.GetCustomAttributes<RecordAttribute>(false))
				yield return new RecordInfo(type, attribute);

			foreach (var face in type.GetInterfaces())
			{
				foreach (var attribute in face.GetCustomAttributes<RecordAttribute>(false))
				{
					if (attribute.RecordTypes == null || attribute.RecordTypes.Length == 0 || attribute.RecordTypes.Contains(type))
						yield return new RecordInfo(face, attribute);
				}
			}
		}

		private static void Register(Type type)
		{
			foreach (var attribute in type.GetCustomAttributes<RecordAttribute>(false))
			{
				var key = (attribute.Id, attribute.Version);
				if (!RecordsById.ContainsKey(key))
					RecordsById.Add(key, new RecordInfo(type, attribute));
			}
		}

		private static void ScanLoadedAssemblies()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || !ScannedAssemblies.Add(assembly))
					continue;

				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types.Where(t => t != null).ToArray();
				}

				foreach (var type in types)
				{
					try
					{
						Register(type);
					}
					catch (Exception ex) when (ex is TypeLoadException || ex is FileNotFoundException || ex is CustomAttributeFormatException)
					{
						// A type whose attributes cannot be loaded holds no record this program reads.
					}
				}
			}
		}

		/// <summary>
		/// Assemblies loaded since the last look are scanned when an id is not known yet.
		/// </summary>
		private static RecordInfo Find(int typeId, int typeVersion)
		{
			lock (SyncRoot)
			{
				RecordInfo info;
				if (RecordsById.TryGetValue((typeId, typeVersion), out info))
					return info;

				ScanLoadedAssemblies();
				if (RecordsById.TryGetValue((typeId, typeVersion), out info))
					return info;
			}

			throw new VersionedRecordException(string.Format("No record type is registered for TypeId {0} version {1}.", typeId, typeVersion));
		}

		private static RecordInfo FindForWrite(Type type, int version)
		{
			var infos = GetRecordInfos(type).ToList();
			if (infos.Count == 0)
				throw new VersionedRecordException(string.Format("Type {0} is not a versioned record.", type.FullName));

			var info = version < 0
				? infos.OrderByDescending(i => i.Attribute.Version).First()
				: infos.FirstOrDefault(i => i.Attribute.Version == version);

			if (info == null)
				throw new VersionedRecordException(string.Format("Type {0} has no record version {1}.", type.FullName, version));

			lock (SyncRoot)
			{
				var key = (info.Attribute.Id, info.Attribute.Version);
				if (!RecordsById.ContainsKey(key))
					RecordsById.Add(key, info);
			}
			return info;
		}

		private static IRecordSerializer GetSerializer(RecordInfo info)
		{
			var serializerType = info.Attribute.SerializerType;
			if (serializerType == null)
				throw new VersionedRecordException(string.Format("Record TypeId {0} names no serializer.", info.Attribute.Id));

			return Serializers.GetOrAdd(serializerType, t =>
			{
				var serializer = Activator.CreateInstance(t, true) as IRecordSerializer;
				if (serializer == null)
					throw new VersionedRecordException(string.Format("{0} is not a record serializer.", t.FullName));
				return serializer;
			});
		}

		#endregion

		#region fields

		/// <summary>
		/// The fields of one version of a record type, in id order: every field or property
		/// marked with <see cref="RecordFieldInfoAttribute" /> whose version range holds the
		/// version.
		/// </summary>
		public static IEnumerable<RecordFieldInfoAttribute> GetFieldVersionInformation(int typeId, int typeVersion)
		{
			return FieldCache.GetOrAdd((typeId, typeVersion), key =>
			{
				var info = Find(typeId, typeVersion);
				var types = new List<Type> { info.DeclaringType };
				if (info.Attribute.RecordTypes != null)
					types.AddRange(info.Attribute.RecordTypes.Where(t => t != null));

				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				return types
					.SelectMany(t => t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags)))
					.Select(m => m.GetCustomAttribute<RecordFieldInfoAttribute>(true))
					.Where(a => a != null && a.Versions.IsInRange(typeVersion))
					.GroupBy(a => a.Id)
					.Select(g => g.First())
					.OrderBy(a => a.Id)
					.ToList();
			});
		}

		#endregion

		#region signatures

		/// <summary>
		/// Reads as many bytes as the signature has and tells whether they match it. The bytes
		/// stay read unless resetPositionAfterRead is set.
		/// </summary>
		public static bool HasSignature(BinaryReader reader, byte[] signature, bool resetPositionAfterRead)
		{
			var stream = reader.BaseStream;
			var start = stream.CanSeek ? stream.Position : 0;

			var bytes = reader.ReadBytes(signature.Length);
			var matches = bytes.Length == signature.Length && bytes.SequenceEqual(signature);

			if (resetPositionAfterRead)
			{
				if (!stream.CanSeek)
					throw new NotSupportedException("The signature cannot be unread from a stream that does not seek.");
				stream.Position = start;
			}
			return matches;
		}

		/// <summary>
		/// True when the data starts with a record type header.
		/// </summary>
		public static bool IsTypeHeaderData(byte[] data)
		{
			var signature = RecordTypeHeader.SignatureBytes;
			if (data == null || data.Length < signature.Length)
				return false;

			for (var i = 0; i < signature.Length; i++)
			{
				if (data[i] != signature[i])
					return false;
			}
			return true;
		}

		#endregion

		#region single records

		/// <summary>
		/// Writes the item's type header and then its fields. A version of -1 writes the newest
		/// version the type declares.
		/// </summary>
		public static void Write(BinaryWriter writer, object item, int version = -1)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var info = FindForWrite(item.GetType(), version);
			var header = RecordTypeHeader.Create(info.Attribute);
			header.Write(writer);
			GetSerializer(info).Write(writer, header, item);
		}

		public static object Read(BinaryReader reader)
		{
			var header = RecordTypeHeader.Read(reader);
			return GetSerializer(Find(header.TypeId, header.TypeVersion)).Read(reader, header);
		}

		public static T Read<T>(BinaryReader reader)
		{
			var item = Read(reader);
			if (!(item is T))
				throw new VersionedRecordException(string.Format("The record read is a {0}, not a {1}.",
					item == null ? "null" : item.GetType().FullName, typeof(T).FullName));
			return (T)item;
		}

		#endregion

		#region arrays

		/// <summary>
		/// Writes a count and the records. With multipleTypes each record carries its own type
		/// header; without, one header serves them all and every item must be of the first
		/// item's record type.
		/// </summary>
		public static void WriteArray<T>(BinaryWriter writer, IEnumerable<T> items, bool multipleTypes = false)
		{
			var list = items == null ? new List<T>() : items.ToList();
			writer.Write7BitEncodedInt(list.Count);
			if (list.Count == 0)
				return;

			if (list.Any(i => i == null))
				throw new ArgumentException("A record array cannot hold null items.", nameof(items));

			writer.Write((byte)(multipleTypes ? RecordTypeFlags.MultipleTypes : RecordTypeFlags.SingleType));
			if (multipleTypes)
			{
				foreach (var item in list)
					Write(writer, item);
				return;
			}

			var first = list[0].GetType();
			if (list.Any(i => i.GetType() != first))
				throw new ArgumentException("The items are of several types; write them with multipleTypes.", nameof(items));

			var info = FindForWrite(first, -1);
			var header = RecordTypeHeader.Create(info.Attribute);
			header.Write(writer);
			var serializer = GetSerializer(info);
			foreach (var item in list)
				serializer.Write(writer, header, item);
		}

		public static T[] ReadArray<T>(BinaryReader reader)
		{
			var count = reader.Read7BitEncodedInt();
			if (count < 0)
				throw new VersionedRecordException("A record array has a negative count.");

			var result = new T[count];
			if (count == 0)
				return result;

			var flags = (RecordTypeFlags)reader.ReadByte();
			if (flags == RecordTypeFlags.MultipleTypes)
			{
				for (var i = 0; i < count; i++)
					result[i] = Read<T>(reader);
				return result;
			}

			if (flags != RecordTypeFlags.SingleType)
				throw new VersionedRecordException(string.Format("Unknown record array flags {0}.", (int)flags));

			var header = RecordTypeHeader.Read(reader);
			var serializer = GetSerializer(Find(header.TypeId, header.TypeVersion));
			for (var i = 0; i < count; i++)
				result[i] = (T)serializer.Read(reader, header);
			return result;
		}

		/// <summary>
		/// Writes a count and then each item with the given writer.
		/// </summary>
		public static void WriteArray<T>(BinaryWriter writer, IEnumerable<T> items, Action<BinaryWriter, T> writeItem)
		{
			var list = items == null ? new List<T>() : items.ToList();
			writer.Write7BitEncodedInt(list.Count);
			foreach (var item in list)
				writeItem(writer, item);
		}

		public static T[] ReadArray<T>(BinaryReader reader, Func<BinaryReader, T> readItem)
		{
			var count = reader.Read7BitEncodedInt();
			if (count < 0)
				throw new VersionedRecordException("An array has a negative count.");

			var result = new T[count];
			for (var i = 0; i < count; i++)
				result[i] = readItem(reader);
			return result;
		}

		/// <summary>
		/// The length plus one comes first, so null reads back as null.
		/// </summary>
		public static void WriteByteArray(BinaryWriter writer, byte[] data)
		{
			if (data == null)
			{
				writer.Write7BitEncodedInt(0);
				return;
			}
			writer.Write7BitEncodedInt(data.Length + 1);
			writer.Write(data);
		}

		public static byte[] ReadByteArray(BinaryReader reader)
		{
			var lengthPlusOne = reader.Read7BitEncodedInt();
			if (lengthPlusOne == 0)
				return null;
			if (lengthPlusOne < 0)
				throw new VersionedRecordException("A byte array has a negative length.");

			var data = reader.ReadBytes(lengthPlusOne - 1);
			if (data.Length != lengthPlusOne - 1)
				throw new EndOfStreamException("A byte array ends early.");
			return data;
		}

		#endregion
	}
}
