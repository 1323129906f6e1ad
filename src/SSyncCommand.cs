/*
 * Empty command type marked for both binary and data contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
	[Serializable]
	[DataContract]
	public class SSyncCommand
	{
		public SSyncCommand()
		{
		}
	}
}
