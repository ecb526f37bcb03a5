using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.Core.IO;

namespace Sollavo.Core.Data.Accessor
{
	/// <summary>
	/// Maps each record to a file under BaseUri named by collection and primary key; versioned
	/// records become a directory whose files are named by version number.
	/// </summary>
	public class FileDataAccessor : IDataAccessorWithSerializers
	{
		public string BaseUri { get; private set; }

		private readonly TimeSpan? _waitForAtomicFileCommit = TimeSpan.FromMilliseconds(100);

		/// <summary>
		/// Searched in registration order, so the first serializer whose target type accepts the
		/// requested type wins.
		/// </summary>
		private List<Lazy<IDataSerializer, IDataSerializerMetadata>> _serializers =
			new List<Lazy<IDataSerializer, IDataSerializerMetadata>>();

		public FileDataAccessor(string root)
		{
			BaseUri = root;
		}

		protected string GetSubPath(DataAccessAttribute attribute)
		{
			// A record without a collection sits directly under BaseUri.
			if (attribute.CollectionName == null)
				return attribute.PrimaryKey;
			else
				return Path.Combine(attribute.CollectionName, attribute.PrimaryKey);
		}

		public void Delete<T>(string id)
		{
			var attribute = DataAccessAttribute.ResolveAttribute<T>(id);
			this.Delete(attribute);
		}

		protected virtual void DeleteFile(string path)
		{
			File.Delete(path);
		}

		protected virtual void DeleteDir(string path)
		{
			Directory.Delete(path, true);
		}

		public virtual void Delete(DataAccessAttribute attribute)
		{
			string path = Path.Combine(BaseUri, GetSubPath(attribute));
			if (attribute.UseVersioning)
			{
				// if it is versioned, we delete the directory, which will delete all versions as well
				if (DirectoryEx.SafeExists(path))
					this.DeleteDir(path);
			}
			else
			{
				// Only the parent directory is checked; File.Delete does not throw when the file
				// itself is absent.
				if (DirectoryEx.SafeExists(Path.GetDirectoryName(path)))
					this.DeleteFile(path);
			}
		}

		protected virtual byte[] LoadFile(string fileName)
		{
			// The trailing argument is passed as true; a null result is treated by Load as a file
			// that is gone.
			return AtomicFile.ReadAllBytes(fileName, _waitForAtomicFileCommit, true);
		}

		public T Load<T>(string id, int version = 0)
		{
			IDataSerializer serializer = GetBestSerializer(typeof(T));
			if (serializer == null)
				throw new InvalidOperationException("No suitable deserializer found");

			var attribute = DataAccessAttribute.ResolveAttribute<T>(id);
			return this.Load<T>(attribute, serializer, version);
		}

		/// <summary>
		/// Version 0 means latest; a missing directory or file returns default(T) rather than
		/// throwing.
		/// </summary>
		public T Load<T>(DataAccessAttribute attribute, IDataSerializer deserializer, int version = 0)
		{
			string path = Path.Combine(BaseUri, GetSubPath(attribute));

			if (attribute.UseVersioning)
			{
				// if the base path is not found then we can't find any versions
				if (!DirectoryEx.SafeExists(path))
					return default;

				// if no version is requested find the last modified one
				if (version == 0)
				{
					// LastWriteTime is updated when to a file is written (after it is committed).
					// But we should not sort with LastWriteTime, because if the versions are not created with a timestamp order,
					//  the expected order will broken because of the override made afterwards.
					// Instead we sort with the version name (number), not pretty but fast and simple. Sorting with the
					//  CreationTime is way slower because it requires a lot of FileInfo initialization from DataRowDirectories
					//  in a way not optimized for performance.
					version = this.GetLatestVersion(path);
				}

				// Version numbers are file names, e.g. version 3 of "users/42" is
				// BaseUri/users/42/3.
				path = Path.Combine(path, version.ToString());
			}
			if (!File.Exists(path))
				return default;

			var bytes = LoadFile(path);
			// A null read also comes from the validating subclass on a checksum mismatch, so the
			// file that was read is deleted here as well.
			if (bytes == null)
			{
				// might be deleted but just not fully committed atomic file deletion
				if (attribute.UseVersioning)
					this.DeleteFile(path);
				else
					this.Delete(attribute);
				return default;
			}

			return (T)deserializer.Deserialize(bytes, typeof(T), attribute.PrimaryKey);
		}

		protected virtual async Task SaveAsync(string filePath, byte[] data)
		{
			using (AtomicFileStream fs = AtomicFile.OpenWriteAtomic(new FileInfo(filePath)))
			{
				await fs.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
				fs.Complete(_waitForAtomicFileCommit);
			}
		}

		public Task<bool> SaveAsync<T>(T obj)
		{
			IDataSerializer serializer = this.GetBestSerializer(typeof(T));
			if (serializer == null)
			{
				return Task.FromResult(false);
			}

			return this.SaveAsync(obj, serializer);
		}

		public Task<bool> SaveAsync<T>(T obj, IDataSerializer serializer)
		{
			var attribute = DataAccessAttribute.ResolveAttribute(obj);
			var serialized = serializer.Serialize(obj);
			return this.SaveAsync(serialized, attribute);
		}

		/// <summary>
		/// Two concurrent saves of the same versioned record can read the same latest version and
		/// write the same number.
		/// </summary>
		public async Task<bool> SaveAsync(byte[] bytes, DataAccessAttribute attribute)
		{
			// need to resolve pathes for versioned values
			var filePath = Path.Combine(BaseUri, this.GetSubPath(attribute));
			if (attribute.UseVersioning)
			{
				// ensure that the directory exist or this save fails
				Directory.CreateDirectory(filePath);

				// read latest value an increment
				int version = this.GetLatestVersion(filePath) + 1;
				filePath = Path.Combine(filePath, version.ToString());
			}
			else
			{
				// directly write value, but need to create the directory
				var dir = Path.GetDirectoryName(filePath);
				Directory.CreateDirectory(dir);
			}

			// This path does not go through the synchronous Save(string, byte[]) override, so the
			// validating subclass records no checksum for it.
			await SaveAsync(filePath, bytes).ConfigureAwait(false);
			return true;
		}

		protected virtual void Save(string filePath, byte[] data)
		{
			AtomicFile.WriteAllBytes(filePath, data, _waitForAtomicFileCommit);
		}

		public bool Save<T>(T obj)
		{
			var serializer = this.GetBestSerializer(typeof(T));
			if (serializer == null)
			{
				return false;
			}

			return this.Save(obj, serializer);
		}

		public bool Save<T>(T obj, IDataSerializer serializer)
		{
			var attribute = DataAccessAttribute.ResolveAttribute(obj);
			var serialized = serializer.Serialize(obj);
			return this.Save(serialized, attribute);
		}

		public bool Save(byte[] bytes, DataAccessAttribute attribute)
		{
			// need to resolve pathes for versioned values
			var filePath = Path.Combine(BaseUri, this.GetSubPath(attribute));
			if (attribute.UseVersioning)
			{
				// ensure that the directory exist or this save fails
				Directory.CreateDirectory(filePath);

				// read latest value an increment
				int version = this.GetLatestVersion(filePath) + 1;
				filePath = Path.Combine(filePath, version.ToString());
			}
			else
			{
				// directly write value, but need to create the directory
				var dir = Path.GetDirectoryName(filePath);
				Directory.CreateDirectory(dir);
			}

			Save(filePath, bytes);
			return true;
		}

		public IEnumerable<DataSummary> List(string idPrefix)
		{
			return FileUtils.ListSummaries(BaseUri, Path.Combine(BaseUri, idPrefix));
		}

		/// <summary>
		/// Non-numeric file names map to null and are ignored by Max; an empty or all non-numeric
		/// directory gives 0. Throws if the directory does not exist.
		/// </summary>
		public int GetLatestVersion(string path)
		{
			// LastWriteTime is updated when to a file is written (after it is committed), but sorting with it would not prevent out of order writes.
			// Instead, sorting with version (number) is faster and safer.
			return Directory.EnumerateFiles(path).Select(FileUtils.FileNameToInt).Max() ?? 0;
		}

		private IDataSerializer GetBestSerializer(Type targetType)
		{
			foreach (var item in _serializers)
			{
				// IsAssignableFrom lets a serializer registered for a base type or interface also
				// handle derived types.
				if (item.Metadata.TargetType.IsAssignableFrom(targetType))
				{
					return item.Value;
				}
			}

			return null;
		}

		public void RegisterSerializer<T>(IDataSerializer serializer)
		{
			RegisterSerializer(serializer, typeof(T));
		}

		public void RegisterSerializer(IDataSerializer serializer, Type targetType)
		{
			this._serializers.Add(
				new Lazy<IDataSerializer, IDataSerializerMetadata>(
					() => serializer,
					new DataSerializerAttribute(targetType),
					true));
		}

		/// <summary>
		/// One entry is added per DataSerializer attribute, so a serializer can serve several
		/// target types.
		/// </summary>
		public void RegisterSerializer(IDataSerializer serializer)
		{
			var serializerType = serializer.GetType();
			var attributes = serializerType.GetCustomAttributes(typeof(DataSerializerAttribute), false)
				.Cast<DataSerializerAttribute>();

			if (attributes.IsEmpty())
			{
				throw new InvalidOperationException($"No DataSerializer attributes found on type '{serializerType.Name}'");
			}

			foreach (var attribute in attributes)
			{
				this._serializers.Add(
					new Lazy<IDataSerializer, IDataSerializerMetadata>(
						() => serializer,
						attribute,
						true));
			}
		}
	}
}
