/*
 * Data contract carrying a username and password pair; both are DataMembers and default to null.
 */
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
	[DataContract]
	public class SLogin
	{
		string strUsername;
		string strPassword;

		[DataMember] public string Username { get { return strUsername; } set { strUsername = value; } }
		[DataMember] public string Password { get { return strPassword; } set { strPassword = value; } }
	}
}
