// Stand-in for the host's API (AutoCAD is not on this machine): only the members that the add-in uses,
// and the Raise members with which the host raises the database's events.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Names a drawing object by its handle; two IDs of one handle are equal.
    /// </summary>
    public struct ObjectId
    {
        private readonly string pHandle;

        public ObjectId(string handle)
        {
            pHandle = handle;
        }
    }

    public class ObjectIdCollection
    {
        private readonly List<ObjectId> pIds = new List<ObjectId>();

        public int Count
        {
            get { return pIds.Count; }
        }

        public void Add(ObjectId id)
        {
            pIds.Add(id);
        }

        public bool Contains(ObjectId id)
        {
            return pIds.Contains(id);
        }
    }

    public class DBObject
    {
        public DBObject(ObjectId id)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject)
        {
            DBObject = dbObject;
        }

        public DBObject DBObject { get; }
    }

    public class ObjectErasedEventArgs : ObjectEventArgs
    {
        public ObjectErasedEventArgs(DBObject dbObject, bool erased) : base(dbObject)
        {
            Erased = erased;
        }

        /// <summary>
        /// False when the object is restored (unerased), as by an undo of its erase.
        /// </summary>
        public bool Erased { get; }
    }

    public class Database
    {
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        public void RaiseObjectModified(DBObject dbObject)
        {
            ObjectModified?.Invoke(this, new ObjectEventArgs(dbObject));
        }

        public void RaiseObjectErased(DBObject dbObject, bool erased)
        {
            ObjectErased?.Invoke(this, new ObjectErasedEventArgs(dbObject, erased));
        }
    }
}
