/*
 * Mutable holder for one client panel session: a ticket Guid, the time of last activity, a year
 * code and an admin flag. LastActivity starts at construction time, in local time.
 */
using System;

namespace brivatia.online.sync.common
{
	public class SClientPanelConnection
	{
		Guid gidTicket = Guid.Empty;
		DateTime dtLastActivity = DateTime.Now;

		string strYearCode = string.Empty;
		bool blnIsAdmin = false;

		public SClientPanelConnection()
		{

		}

		public Guid Ticket { get { return gidTicket; } set { gidTicket = value; } }
		public DateTime LastActivity { get { return dtLastActivity; } set { dtLastActivity = value; } }
		public string YearCode { get { return strYearCode; } set { strYearCode = value; } }
		public bool IsAdmin { get { return blnIsAdmin; } set { blnIsAdmin = value; } }
	}
}
