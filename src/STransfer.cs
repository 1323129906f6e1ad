/*
 * Holds one transfer as a data contract: its own id plus a source and a destination, each given as
 * an integer id and an integer status, with plain get/set properties.
 */
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
    [DataContract]
    public class STransfer
    {
        /// <summary>
        /// Every field starts at zero until it is assigned.
        /// </summary>
        private int intId = 0;
        private int intSourceId = 0;
        /// <summary>
        /// Statuses are bare integers; this class gives no meaning to any value and also accepts
        /// negatives.
        /// </summary>
        private int intSourceStatus = 0;
        private int intDestinationId = 0;
        private int intDestinationStatus = 0;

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
