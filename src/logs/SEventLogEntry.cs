/*
 * Describes one log event: a new Guid, the local creation time, level, year code, source, message
 * and exception text. It is serializable both through [Serializable] and as a WCF data contract.
 * The constructor records the managed id of the thread that creates the entry, and ToString
 * renders the fields as labelled lines.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common.logs {
	[Serializable]
	[DataContract]
	public class SEventLogEntry {

        /// <summary>
        /// Each new entry gets its own Id.
        /// </summary>
        private Guid gidId = Guid.NewGuid();
        /// <summary>
        /// Not a DataMember, so WCF does not send it. DataContractSerializer skips constructors and
        /// field initializers, so a received copy shows thread 0.
        /// </summary>
        private int intThreadId = 0;
        /// <summary>
        /// Local time from DateTime.Now. CEventLog uses this value as its sort key and bumps it
        /// when two entries share the same value.
        /// </summary>
        private DateTime dtCreated = DateTime.Now;
        private int intLevel = 0;
        private string strYearCode = string.Empty;
        private string strSource = string.Empty;
        private string strMessage = string.Empty;
        private string strException = string.Empty;

        public SEventLogEntry() {
            intThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        [DataMember()]
        public Guid Id { get { return gidId; } set { gidId = value; } }
        [DataMember()]
        public DateTime Created { get { return dtCreated; } set { dtCreated = value; } }
        [DataMember()]
        public int Level { get { return intLevel; } set { intLevel = value; } }
        [DataMember()]
        public string YearCode { get { return strYearCode; } set { strYearCode = value; } }
        [DataMember()]
        public string Source { get { return strSource; } set { strSource = value; } }
        [DataMember()]
        public string Message { get { return strMessage; } set { strMessage = value; } }
        [DataMember()]
        public string Exception { get { return strException; } set { strException = value; } }
        
        /// <summary>
        /// Level and Id are not printed, while the thread id, which does not travel over WCF, is
        /// printed.
        /// </summary>
        public override string ToString() {

            StringBuilder sbwString = new StringBuilder();

            sbwString.Append("dt: " + dtCreated.ToString() + Environment.NewLine);
            sbwString.Append("thr: " + intThreadId.ToString() + Environment.NewLine);
            sbwString.Append("yc: " + YearCode + Environment.NewLine);
            sbwString.Append("src: " + Source + Environment.NewLine);
            sbwString.Append("msg: " + Message + Environment.NewLine);
            sbwString.Append("exc: " + Exception.ToString() + Environment.NewLine);

            return sbwString.ToString();

        }

	}

}
