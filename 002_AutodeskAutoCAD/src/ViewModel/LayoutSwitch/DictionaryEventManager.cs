/*
 * Hooks the database's append, erase and modify events when it is built and sends each one to
 * OnEntryChanged. That method keeps only the dictionary itself and the objects it owns. Enabled
 * starts false, so nothing is raised until a caller sets it. Dispose removes the handlers.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ViewModel.LayoutSwitch
{
    /// <summary>
    /// Watches one dictionary of a drawing while Enabled: entries added to or removed from it
    /// raise DictionaryModified, changes of its entries raise ObjectModified.
    /// </summary>
    internal class DictionaryEventManager : IDisposable
    {
        readonly ObjectId mDictionaryId;
        readonly Database mDatabase;
        readonly bool mDictionaryEvents;
        readonly bool mObjectEvents;

        public event EventHandler DictionaryModified;
        public event EventHandler ObjectModified;

        public DictionaryEventManager(ObjectId dictionaryId, bool dictionaryEvents, bool objectEvents)
        {
            mDictionaryId = dictionaryId;
            // The id's Database can be null, for example for a null id. In that case no handlers
            // are added and no event is ever raised.
            mDatabase = dictionaryId.Database;
            mDictionaryEvents = dictionaryEvents;
            mObjectEvents = objectEvents;
            if (mDatabase != null)
            {
                mDatabase.ObjectAppended += Database_ObjectAppended;
                mDatabase.ObjectErased += Database_ObjectErased;
                mDatabase.ObjectModified += Database_ObjectModified;
            }
        }

        /// <summary>
        /// Turning this off drops changes; they are not queued for later.
        /// </summary>
        public bool Enabled { get; set; }

        public void Dispose()
        {
            if (mDatabase != null)
            {
                mDatabase.ObjectAppended -= Database_ObjectAppended;
                mDatabase.ObjectErased -= Database_ObjectErased;
                mDatabase.ObjectModified -= Database_ObjectModified;
            }
        }

        void Database_ObjectAppended(object sender, ObjectEventArgs e)
        {
            OnEntryChanged(e.DBObject, true);
        }

        void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            OnEntryChanged(e.DBObject, true);
        }

        void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
            OnEntryChanged(e.DBObject, false);
        }

        void OnEntryChanged(DBObject obj, bool addedOrRemoved)
        {
            // Objects with no DBObject in the event arguments are skipped.
            if (!Enabled || obj == null)
            {
                return;
            }
            // Any change to the dictionary object itself counts as a dictionary change, modify
            // included. ObjectModified is never raised for it.
            if (obj.ObjectId == mDictionaryId)
            {
                if (mDictionaryEvents && DictionaryModified != null)
                {
                    DictionaryModified(this, EventArgs.Empty);
                }
            }
            else if (obj.OwnerId == mDictionaryId)
            {
                // Appending or erasing an owned entry raises DictionaryModified only when
                // dictionary events are on. Otherwise it falls through to ObjectModified. For
                // example, with dictionaryEvents false and objectEvents true, erasing an entry
                // raises ObjectModified.
                if (addedOrRemoved && mDictionaryEvents && DictionaryModified != null)
                {
                    DictionaryModified(this, EventArgs.Empty);
                }
                else if (mObjectEvents && ObjectModified != null)
                {
                    ObjectModified(this, EventArgs.Empty);
                }
            }
        }
    }
}
