/*
 * Declares a WCF service contract for a client panel covering settings read and write, admin
 * enabling, year-code set and unset, event-log fetching, and table lock and unlock. Ticket()
 * returns a Guid, and every other operation except IsOnline takes a Guid ticket as its first
 * argument.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using brivatia.online.sync.common.settings;
using brivatia.online.sync.common.logs;

namespace brivatia.online.sync.common {
    [ServiceContract]
    public interface IClientPanel {

        [OperationContract]
        bool EnableAdmin(Guid ticket, string user, string pass);

        [OperationContract]
        CSettingHolder GetSettings(Guid ticket);
        [OperationContract]
        bool SetSettings(Guid ticket, CSettingHolder data);

        [OperationContract]
        Guid Ticket();
        [OperationContract]
        bool Ping(Guid ticket);
        [OperationContract]
        bool IsOnline();

        [OperationContract]
        bool SetYearCode(Guid ticket, string yearCode);
        [OperationContract]
        bool UnsetYearCode(Guid ticket, string yearCode);
        [OperationContract]
        bool GetIsOnline(Guid ticket, string yearCode);

        /// <summary>
        /// Takes a DateTime lower bound and returns SEventLogEntry objects, the same type that
        /// CEventLog keeps.
        /// </summary>
        [OperationContract]
        List<SEventLogEntry> GetEventLog(Guid ticket, DateTime fromDt);

        [OperationContract]
        bool Lock(Guid ticket, string yearCode, string tableName);
        [OperationContract]
        bool Unlock(Guid ticket, string yearCode, string tableName);

    }

}
