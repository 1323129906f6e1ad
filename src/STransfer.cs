using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
    /// <summary>
    /// Data contract for a transfer that pairs a source and a destination, each with its own
    /// status.
    /// </summary>
    [DataContract]
    public class STransfer
    {
        /// <summary>
        /// Every field starts at zero through default(int) until it is assigned.
        /// </summary>
        private int intId = default(int);
        private int intSourceId = default(int);
        private int intSourceStatus = default(int);
        private int intDestinationId = default(int);
        private int intDestinationStatus = default(int);

        [DataMember]
        public int Id
        {
            get { return intId; }
            set { intId = value; }
        }

        [DataMember]
        public int SourceId
        {
            get { return intSourceId; }
            set { intSourceId = value; }
        }

        [DataMember]
        public int SourceStatus
        {
            get { return intSourceStatus; }
            set { intSourceStatus = value; }
        }

        [DataMember]
        public int DestinationId
        {
            get { return intDestinationId; }
            set { intDestinationId = value; }
        }

        [DataMember]
        public int DestinationStatus
        {
            get { return intDestinationStatus; }
            set { intDestinationStatus = value; }
        }
    }
}
