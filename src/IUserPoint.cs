/*
 * Declares a WCF contract for a user endpoint covering login and logout, table locks, partnership
 * and transfer queries, and moving named blocks of bytes in both directions. Unlike the
 * client-panel contracts, none of these operations takes a Guid ticket; only Login, Logout and
 * Authenticate carry an SLogin or STicket.
 */
using brivatia.online.sync.common;
using System.Collections.Generic;
using System.ServiceModel;

namespace brivatia.online.sync.common {
    [ServiceContract]
    public interface IUserPoint {
        [OperationContract]
        STicket Login(SLogin data);
        [OperationContract]
        bool Logout(STicket data);
        [OperationContract]
        bool Authenticate(STicket data);

        [OperationContract]
        bool Ping();

        [OperationContract]
        bool Lock(string tableNames);
        [OperationContract]
        bool Unlock(string tableNames);

        [OperationContract]
        SPartnership PartnershipLoad(int partnershipId);
        [OperationContract]
        List<SPartnership> PartnershipList();
        [OperationContract]
        bool PartnershipUpdateVersion(int partnershipId, int version);
        [OperationContract]
        int PartnershipMaxVersion(int partnershipId);

        [OperationContract]
        List<SPartnershipSpec> PartnershipSpecList();

        /// <summary>
        /// On the upload side, PushBlockStart or PushBlockStartHash names a block and gives its
        /// size, and the second also carries an MD5 hash as a string. PushBlockData sends a byte
        /// array for that name, and PushBlockEnd takes the name alone.
        /// </summary>
        [OperationContract]
        bool PushBlockStart(string blockName, int blockSize);
        [OperationContract]
        bool PushBlockStartHash(string blockName, int blockSize, string md5Hash);
        [OperationContract]
        bool PushBlockData(string blockName, byte[] data);
        [OperationContract]
        bool PushBlockEnd(string blockName);
        [OperationContract]
        bool PushBlockReset();

        [OperationContract]
        List<string> PullBlocksAvailable(bool full);
        [OperationContract]
        List<string> PullBlocksAvailableForTable(string table);
        /// <summary>
        /// PullBlockStart returns an int, and PullBlockData takes a block name plus an int offset
        /// and returns bytes, so a download is read as byte arrays at offsets the caller chooses.
        /// </summary>
        [OperationContract]
        int PullBlockStart(string blockName, int blockSize);
        [OperationContract]
        string PullBlockHash();
        [OperationContract]
        byte[] PullBlockData(string blockName, int offset);
        [OperationContract]
        bool PullBlockEnd(string blockName);
        [OperationContract]
        bool PullBlockReset();

        [OperationContract]
        bool TransferUpdate(int transferId, int status);
        [OperationContract]
        List<STransfer> TransferList();

    }

}
