/*
 * Defines two status enums with explicit values: a six-state connection status and a partnership
 * status whose values fall into numbered bands. The bands are 1 to 7 for setup and sync start, 10
 * to 13 for errors, 20 to 26 for transfer import, 40 to 45 for transfer export, 60 to 68 for lock,
 * 70 to 78 for unlock, 80 to 91 for import and 100 to 111 for export.
 */
namespace brivatia.online.sync.common.enums {
	/// <summary>
	/// Numbering starts at 1, so default(EConnectionStatus), which is the value of an unassigned
	/// field, is 0 and matches no named member.
	/// </summary>
	public enum EConnectionStatus {
        
        NONE = 1,

        REMOTENONE = 2,

        REMOTEINIT = 3,

        REMOTECONNECTED = 4,
        
        REMOTEFAIL = 5,

        REMOTESTOP = 6

    }

    /// <summary>
    /// This enum also starts at 1, so 0 is unnamed here too. Because the values are explicit, a
    /// band can be tested with a range comparison; for example, a status from 60 to 68 is a lock
    /// step.
    /// </summary>
    public enum EPartnershipStatus {

        NONE = 1,

        INIT = 2,

        READY = 3,

        READYNOTACTIVE = 4,

        READYWITHERROR = 5,
        
        SETUPERROR = 6,

        // REMOTE SYNC

        SYNCSTART = 7,

        // ERRORS

        ERRORVERSION = 10,
        
        ERRORTAXNUMBER = 11,
        
        ERRORYEAR = 12,
        
        ERRORTABLE = 13,

        // TRANSFER IMPORT

        TRANSFERIMPORTINIT = 20,
        
        TRANSFERIMPORTWAIT = 21,
        
        TRANSFERIMPORTRUNNING = 22,
        
        TRANSFERIMPORTDOWNLOAD = 23,
        
        TRANSFERIMPORTTOSQL = 24,
        
        TRANSFERIMPORTDONE = 25,
        
        TRANSFERIMPORTDONEWITHERROR = 26,

        // TRANSFER EXPORT

        TRANSFEREXPORTINIT = 40,

        TRANSFEREXPORTRUNNIG = 41,

        TRANSFEREXPORTFROMSQL = 42,
        
        TRANSFEREXPORTUPLOAD = 43,
        
        TRANSFEREXPORTDONE = 44,

        TRANSFEREXPORTDONEWITHERROR = 45,

        // LOCK

        LOCKWAIT = 60,

        /// <summary>
        /// Lock and unlock steps advance by two, so 61, 63, 65 and 67 are unnamed, as are 71, 73,
        /// 75 and 77.
        /// </summary>
        LOCKINIT = 62,
        
        LOCKSTART = 64,

        LOCKDONE = 66,

        LOCKFAILED = 68,

        // UNLOCK

        UNLOCKWAIT = 70,

        UNLOCKINIT = 72,
        
        UNLOCKSTART = 74,

        UNLOCKDONE = 76,

        UNLOCKFAILED = 78,

        // IMPORT GENERAL

        IMPORTINIT = 80,

        // IMPORT EXISTING

        IMPORTEXISTININITG = 81,

        IMPORTEXISTINGTOSQL = 82,
        
        IMPORTEXISTINGDONE = 83,

        IMPORTEXISTINGDONEWITHERROR = 84,

        // IMPORT NEW

        IMPORTNEWINIT = 85,

        IMPORTNEWDOWNLOAD = 86,

        IMPORTNEWTOSQL = 87,

        IMPORTNEWDONE = 88,

        IMPORTNEWDONEWITHERROR = 89,

        // IMPORT GENERAL

        IMPORTDONE = 90,

        IMPORTDONEWITHERROR = 91,

        // EXPORT GENERAL

        EXPORTINIT = 100,

        // EXPORT EXISTING

        EXPORTEXISTINGINIT = 101,

        EXPORTEXISTINGUPLOAD = 102,

        EXPORTEXISTINGDONE = 103,

        EXPORTEXISTINGDONEWITHERROR = 104,

        // EXPORT NEW

        EXPORTNEWINIT = 105,

        EXPORTNEWFROMSQL = 106,

        EXPORTNEWUPLOAD = 107,

        EXPORTNEWDONE = 108,

        EXPORTNEWDONEWITHERROR = 109,

        // EXPORT GENERAL

        EXPORTDONE = 110,

        EXPORTDONEWITHERROR = 111

    }

}
