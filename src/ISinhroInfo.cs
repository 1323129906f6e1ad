/*
 * Declares a WCF contract with one operation that maps a tax number and a year to a string.
 */
using System.ServiceModel;

namespace brivatia.online.sync.common {
    [ServiceContract]
    public interface ISinhroInfo {

        [OperationContract]
        string VersionMax(string taxNumber, string year);

    }

}
