using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// Main serializer for VersionedRecords
    /// </summary>
    /// <remarks>Once a version type structure is defined it should never change - instead create a new version of the type.
    ///          It then allows for maintaining older documents.  While this overhead is annoying, it should be
    ///          limited to scenarios where the programmer knows things are changing.  </remarks>
    ///          NOTE: This is an abstract class because an instanciated one would have to be "late bound" to a particular type
    ///                and version for it to make sense.    This is pretty useless and would have to be implemented by
    ///                late binding it with either delegates or some reflected cache of field information.
    public abstract class RecordSerializerBase<T> : IRecordSerializer
    {
        /// <summary>
        /// Keyed by TypeVersion alone, so one instance assumes every header it is given carries the
        /// same TypeId.
        /// </summary>
        private readonly Dictionary<int, List<RecordFieldInfoAttribute>> _fieldCache = new Dictionary<int, List<RecordFieldInfoAttribute>>();

        /// <summary>
        /// Instantiate the default constructor for a particular item type.   
        /// </summary>
        protected abstract T CreateItem();
        
        protected abstract void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, T item);

        protected abstract void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref T item);

        private IEnumerable<RecordFieldInfoAttribute> GetFields(RecordTypeHeader typeHeader)
        {    
            // The field list is materialised once per version and reused by later reads and
            // writes.
            return _fieldCache.GetOrAdd(typeHeader.TypeVersion, ()=>typeHeader.GetFieldVersionInformation().ToList());
        }
        
        public void Write(BinaryWriter writer, RecordTypeHeader typeHeader, object item)
        {
            // Throws InvalidCastException when item is not a T.
            WriteType(writer, typeHeader, GetFields(typeHeader), (T)item);
        }

        public object Read(BinaryReader reader, RecordTypeHeader typeHeader)
        {
            T item = CreateItem();

            // For a value-type T the as-cast boxes a copy, and Initialize changes that box rather
            // than item.
            var initializable = item as IInitializable;
            if (initializable != null)
            {
                initializable.Initialize();
                // Copies the initialized box back; without this a value-type T would lose what
                // Initialize set.
                item = (T)initializable;
            }

            // Runs after Initialize so values read from the stream override its defaults; ref lets
            // ReadType replace or change the item.
            ReadType(reader, typeHeader, GetFields(typeHeader), ref item );

            return item;
        }

    }
}
