/*
 * Data contract pairing an account id with a ticket Guid and display text; they default to 0,
 * Guid.Empty and an empty string.
 */
using System;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
	[DataContract]
	public class STicket
	{
		int intPkAccountId = 0;
		Guid gidTicket = Guid.Empty;
		string strDisplay = string.Empty;

		[DataMember] public int PkAccountId { get { return intPkAccountId; } set { intPkAccountId = value; } }
		[DataMember] public Guid Ticket { get { return gidTicket; } set { gidTicket = value; } }
		[DataMember] public string Display { get { return strDisplay; } set { strDisplay = value; } }
	}
}
