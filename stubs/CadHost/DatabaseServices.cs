/*
 * Stand-in for the CAD host's drawing database, which can't run here. A database lives in memory
 * and holds what a new drawing holds in the tables that iutility reads: the named objects
 * dictionary, the text style table with Standard, and the line type table with ByBlock, ByLayer
 * and Continuous. Objects are reached through a transaction and must be open for write before
 * anything is added to them. Only the members that iutility calls are here, with AsArray so a
 * caller can read back an xrecord's values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Teigha.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
    }

    public struct ObjectId
    {
        internal readonly DBObject Target;

        internal ObjectId(DBObject target)
        {
            Target = target;
        }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer
    {
        readonly List<TypedValue> values = new List<TypedValue>();

        public void Add(TypedValue value)
        {
            values.Add(value);
        }

        public TypedValue[] AsArray()
        {
            return values.ToArray();
        }
    }

    /// <summary>
    /// A new object is open for write until a transaction that holds it is disposed.
    /// </summary>
    public class DBObject
    {
        public ObjectId ObjectId { get; internal set; }
        public bool IsWriteEnabled { get; internal set; } = true;

        public void UpgradeOpen()
        {
            IsWriteEnabled = true;
        }

        /// <summary>
        /// Gives a new object its id when an owner takes it; the owner must be open for write.
        /// </summary>
        internal ObjectId Own(DBObject newObject)
        {
            if (!IsWriteEnabled)
                throw new InvalidOperationException("eNotOpenForWrite");
            newObject.ObjectId = new ObjectId(newObject);
            return newObject.ObjectId;
        }
    }

    public class DBDictionary : DBObject
    {
        readonly Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string name)
        {
            return entries.ContainsKey(name);
        }

        public ObjectId GetAt(string name)
        {
            return entries[name];
        }

        public ObjectId SetAt(string name, DBObject value)
        {
            return entries[name] = Own(value);
        }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public double TextSize { get; set; }
        public string FileName { get; set; }
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
    }

    /// <summary>
    /// Enumerates the ids of its records in the order they were added.
    /// </summary>
    public class SymbolTable : DBObject, IEnumerable
    {
        readonly List<ObjectId> records = new List<ObjectId>();

        public ObjectId Add(SymbolTableRecord record)
        {
            ObjectId id = Own(record);
            records.Add(id);
            return id;
        }

        public IEnumerator GetEnumerator()
        {
            return records.GetEnumerator();
        }
    }

    public class Database
    {
        public Database()
        {
            NamedObjectsDictionaryId = Resident(new DBDictionary());
            TextStyleTableId = Resident(new SymbolTable(),
                new TextStyleTableRecord { Name = "Standard", FileName = "txt.shx" });
            LinetypeTableId = Resident(new SymbolTable(), new LinetypeTableRecord { Name = "ByBlock" },
                new LinetypeTableRecord { Name = "ByLayer" }, new LinetypeTableRecord { Name = "Continuous" });
        }

        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();

        /// <summary>
        /// Fills a new table with its records, then closes it as a drawing's own object.
        /// </summary>
        static ObjectId Resident(DBObject obj, params SymbolTableRecord[] records)
        {
            foreach (SymbolTableRecord record in records)
            {
                ((SymbolTable)obj).Add(record);
                record.IsWriteEnabled = false;
            }
            obj.IsWriteEnabled = false;
            obj.ObjectId = new ObjectId(obj);
            return obj.ObjectId;
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }

    /// <summary>
    /// Opens objects by id and closes them all again when it is disposed.
    /// </summary>
    public class Transaction : IDisposable
    {
        readonly List<DBObject> opened = new List<DBObject>();

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.Target == null)
                throw new ArgumentException("eNullObjectId");
            if (mode == OpenMode.ForWrite)
                id.Target.IsWriteEnabled = true;
            opened.Add(id.Target);
            return id.Target;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            return GetObject(id, mode);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            opened.Add(obj);
        }

        public void Commit()
        {
        }

        public void Dispose()
        {
            foreach (DBObject obj in opened)
                obj.IsWriteEnabled = false;
            opened.Clear();
        }
    }
}
