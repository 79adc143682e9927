/*
 * Keeps an in-memory list of combo-box content rows from a table, ordered by id, and keeps it in
 * step with single-row changes. Create loads the list once; Update and Remove then locate rows by
 * binary search, with this class acting as the id comparer. They raise OnInsert, OnUpdate or
 * OnDelete with the list position so that listeners can mirror the change. Create must run before
 * Update, Remove, Find or GetAt, and the binary searches assume the list is in ascending id order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using EvreMex.Plugin;

namespace EvreMex.Database
{
    public class ComboBoxCache : IComparer<DBAttributedData>, IEnumerable<DBAttributedData>
    {
        public delegate void UpdateDataHandler(int pos, DBAttributedData data);
        public delegate void DeleteDataHandler(int index);
        public delegate void DetachedDataHandler(object sender);
        public delegate void DetachedHandler(object from);

        private List<DBAttributedData> comboboxcache;
        private FirebirdTable table;

        public ComboBoxCache(FirebirdTable table)
        {
            this.table = table;
        }

        public void Create()
        {
            // Later calls keep the list already loaded, so nothing in this class reloads it.
            if (comboboxcache != null) return;
            comboboxcache = table.GetAttributedValue(DBAttrType.ComboBoxContent) as List<DBAttributedData>;
        }

        public event DetachedDataHandler OnDetached = null;
        public void NotifyDetached(object sender) { if (OnDetached != null) OnDetached(sender); }

        public event UpdateDataHandler OnUpdate = null;
        public event UpdateDataHandler OnInsert = null;
        public event DeleteDataHandler OnDelete = null;

        public int Update(int index)
        {
            IList<DBAttributedData> results = table.GetAttributedValue(DBAttrType.ComboBoxContent, index, index);
            if (results.Count == 0) return -1;

            // A hit replaces the row in place. A miss gives the bitwise complement of the
            // insertion point, so -3 means insert at 2, which keeps the ids in order.
            int pos = comboboxcache.BinarySearch(results[0], this);
            if (pos < 0)
            {
                pos = ~pos;
                comboboxcache.Insert(pos, results[0]);
                if (OnInsert != null) OnInsert(pos, results[0]);
            }
            else
            {
                comboboxcache[pos] = results[0];
                if (OnUpdate != null) OnUpdate(pos, results[0]);
            }
            return pos;
        }

        public void Remove(int index)
        {
            DBAttributedData data = new DBAttributedData();
            data.id = index;
            // This search orders by id through this class; an id not in the list gives a
            // negative position and nothing is removed.
            int pos = this.comboboxcache.BinarySearch(data, this);
            if (pos < 0) return;
            this.comboboxcache.RemoveAt(pos);
            if (OnDelete != null) OnDelete(pos);
        }

        /// <summary>
        /// Takes a list position, not an id, and returns null when it is out of range; GetAt takes
        /// an id instead.
        /// </summary>
        public DBAttributedData this[int index]
        {
            get
            {
                if (index < 0 || index >= comboboxcache.Count) return null;
                return comboboxcache[index];
            }
        }

        public int Find(int index)
        {
            return comboboxcache.BinarySearch(new DBAttributedData() { id = index }, this);
        }

        /// <summary>
        /// Converts the id to a position through Find; a missing id gives a negative position and
        /// so null.
        /// </summary>
        public DBAttributedData GetAt(int index)
        {
            index = this.Find(index);
            if (index < 0 || index >= comboboxcache.Count) return null;
            return comboboxcache[index];
        }

        public int Compare(DBAttributedData x, DBAttributedData y)
        {
            return x.id - y.id;
        }

        public IEnumerator<DBAttributedData> GetEnumerator()
        {
            if (comboboxcache == null) return null;
            return comboboxcache.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (comboboxcache == null) return null;
            return comboboxcache.GetEnumerator();
        }
    }
}
