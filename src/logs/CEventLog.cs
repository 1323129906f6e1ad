/*
 * Keeps up to 200 SEventLogEntry items ordered by creation time, along with a list of their Ids,
 * and raises eRefresh after each Add and each Remove.
 */
using System;
using System.Collections.Generic;
using brivatia.online.sync.common;

namespace brivatia.online.sync.common.logs {

    public class CEventLog {

        // constructor
        public CEventLog() { }

        // events actions
        public event EhNull eRefresh;

        // holders
        private SortedList<DateTime, SEventLogEntry> slEvents = new SortedList<DateTime, SEventLogEntry>();
        private List<Guid> lstIds = new List<Guid>();
        
        // getters
        public SortedList<DateTime, SEventLogEntry> Events { get { return slEvents; } }

        // operations
        public void Add(SEventLogEntry entry) {

            while (slEvents.ContainsKey(entry.Created)) entry.Created = entry.Created.AddMilliseconds(1);

            // The loop above moves Created forward one millisecond at a time until the key is
            // free, which changes the caller's entry. For example, a second entry stamped
            // 10:00:00.000 is stored at 10:00:00.001.
            slEvents.Add(entry.Created, entry);
            lstIds.Add(entry.Id);

            // SortedList keeps its keys in ascending order, so RemoveAt(0) drops the oldest entry.
            // That entry's Id stays in lstIds, so ContainsId keeps returning true for it.
            while (slEvents.Count > 200)
                slEvents.RemoveAt(0);

            if (eRefresh != null) eRefresh();

        }

        public void Remove(DateTime dt) {

            if (slEvents.ContainsKey(dt)) {
                Guid gidId = slEvents[dt].Id;
                if (lstIds.Contains(gidId)) lstIds.Remove(gidId);
                slEvents.Remove(dt);
            }

            // Fires even when dt was not found and nothing changed.
            if (eRefresh != null) eRefresh();

        }

        public bool ContainsId(Guid id) {

            if (lstIds.Contains(id))
                return true;
            else
                return false;

        }

    }

}
