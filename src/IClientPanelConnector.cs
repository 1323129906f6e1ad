/*
 * Declares a duplex WCF contract. The client calls registration, year-code, ping, status, lock and
 * event-log operations. The service can push connection and partnership status changes and single
 * log entries back through IClientPanelConnectorCallback. Register returns the Guid that every
 * other operation takes as its ticket.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using brivatia.online.sync.common.enums;
using brivatia.online.sync.common.logs;

namespace brivatia.online.sync.common {
    /// <summary>
    /// SessionMode.Required means the endpoint binding must support sessions, and WCF rejects a
    /// binding without them when the service opens.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IClientPanelConnectorCallback), SessionMode = SessionMode.Required)]
    public interface IClientPanelConnector {

        [OperationContract]
        Guid Register();
        [OperationContract]
        bool Unregister(Guid ticket);

        [OperationContract]
        bool RegisterYearCode(Guid ticket, string yearCode);
        [OperationContract]
        bool UnregisterYearCode(Guid ticket, string yearCode);

        [OperationContract]
        bool Ping(Guid ticket);
        [OperationContract]
        EPartnershipStatus PartnershipStatus(Guid ticket);
        [OperationContract]
        EConnectionStatus ConnectionStatus(Guid ticket);
        
        [OperationContract]
        bool Lock(Guid ticket, string yearCode, string tableList);
        [OperationContract]
        bool Unlock(Guid ticket, string yearCode, string tableList);

        [OperationContract]
        List<SEventLogEntry> EventLogSystem(Guid ticket, DateTime from);
        [OperationContract]
        List<SEventLogEntry> EventLogYear(Guid ticket, DateTime from);

    }

    public interface IClientPanelConnectorCallback {

        /// <summary>
        /// One-way calls return as soon as the message is sent, so the service does not wait on the
        /// client's handler and gets no exception back from it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void UpdateConnectionStatus(EConnectionStatus data);
        [OperationContract(IsOneWay = true)]
        void UpdatePartnershipStatus(EPartnershipStatus data);
        [OperationContract(IsOneWay = true)]
        void UpdateSystemLog(SEventLogEntry data);
        [OperationContract(IsOneWay = true)]
        void UpdateYearLog(SEventLogEntry data);

    }

}
