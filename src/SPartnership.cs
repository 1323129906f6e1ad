/*
 * Carries one partnership record through a data contract: its ids and codes, a year with its code,
 * company details, a version number and five boolean flags. Each property is a DataMember that
 * only reads or writes its private backing field, with no validation, so setters accept any value,
 * including null strings.
 */
using System;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
    [DataContract]
    public class SPartnership
    {
        /// <summary>
        /// The starting values here (zero, empty string, false) hold only for objects built with
        /// new. DataContractSerializer creates instances without running field initializers, so a
        /// member missing from incoming data deserializes as 0, null or false.
        /// </summary>
        private int intPartnershipId = 0;
        private string strPartnershipCode = String.Empty;
        private int intPartnershipMapId = 0;
        private string strPartnershipMapCode = String.Empty;
        private int intYear = 0;
        private string strYearCode = String.Empty;
        /// <summary>
        /// Company name and tax number are kept as free text; nothing here checks their format or
        /// length.
        /// </summary>
        private string strCompanyName = String.Empty;
        private string strCompanyTaxNumber = String.Empty;
        private int intVersion = 0;
        /// <summary>
        /// The flags below are independent booleans, and the class enforces no combination between
        /// them; for example, IsPrimary and Remove may both be true.
        /// </summary>
        private bool blnAllVersionsOk = false;
        private bool blnIsPrimary = false;
        private bool blnHasTransfer = false;
        private bool blnRemove = false;
        private bool blnRefreshProcedures = false;

        [DataMember]
        public int PartnershipId
        {
            get { return intPartnershipId; }
            set { intPartnershipId = value; }
        }

        [DataMember]
        public string PartnershipCode
        {
            get { return strPartnershipCode; }
            set { strPartnershipCode = value; }
        }

        [DataMember]
        public int PartnershipMapId
        {
            get { return intPartnershipMapId; }
            set { intPartnershipMapId = value; }
        }

        [DataMember]
        public string PartnershipMapCode
        {
            get { return strPartnershipMapCode; }
            set { strPartnershipMapCode = value; }
        }

        [DataMember]
        public int Year
        {
            get { return intYear; }
            set { intYear = value; }
        }

        [DataMember]
        public string YearCode
        {
            get { return strYearCode; }
            set { strYearCode = value; }
        }

        [DataMember]
        public string CompanyName
        {
            get { return strCompanyName; }
            set { strCompanyName = value; }
        }

        [DataMember]
        public string CompanyTaxNumber
        {
            get { return strCompanyTaxNumber; }
            set { strCompanyTaxNumber = value; }
        }

        [DataMember]
        public int Version
        {
            get { return intVersion; }
            set { intVersion = value; }
        }

        [DataMember]
        public bool AllVersionsOk
        {
            get { return blnAllVersionsOk; }
            set { blnAllVersionsOk = value; }
        }

        [DataMember]
        public bool IsPrimary
        {
            get { return blnIsPrimary; }
            set { blnIsPrimary = value; }
        }

        [DataMember]
        public bool HasTransfer
        {
            get { return blnHasTransfer; }
            set { blnHasTransfer = value; }
        }

        [DataMember]
        public bool Remove
        {
            get { return blnRemove; }
            set { blnRemove = value; }
        }

        [DataMember]
        public bool RefreshProcedures
        {
            get { return blnRefreshProcedures; }
            set { blnRefreshProcedures = value; }
        }
    }
}
