/*
 * Checks that the shared contract types survive what WCF does with them. Data types are written
 * with DataContractSerializer and read back by mRoundTrip, and the copy's fields are compared with
 * what went in. Service interfaces are loaded with ContractDescription.GetContract, which throws
 * when the attributes do not form a valid contract, and then their operations, session mode and
 * callback contract are inspected. No service is hosted and no channel is opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using brivatia.online.sync.common.dataaccess;
using brivatia.online.sync.common.logs;
using brivatia.online.sync.common.settings;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	public class CContractTests
	{
		[Fact]
		public void SettingHolderCrossesTheContractWhole()
		{
			var holder = new CSettingHolder();
			holder.SetBool("Active", true);
			holder.SetInteger("Interval", 30);
			holder.SetString("Server", "a");
			// The second SetString on "Server" replaces the first, so the round trip must give
			// back "b".
			holder.SetString("Server", "b");

			var back = mRoundTrip(holder);
			Assert.True(back.GetBool("Active"));
			Assert.Equal(30, back.GetInteger("Interval"));
			Assert.Equal("b", back.GetString("Server"));
			// Keys that were never set must read back as false, 0 and string.Empty rather than
			// throwing, and this must still hold after deserialization.
			Assert.False(back.GetBool("Missing"));
			Assert.Equal(0, back.GetInteger("Missing"));
			Assert.Equal(string.Empty, back.GetString("Missing"));
		}

		[Fact]
		public void ServiceContractsLoad()
		{
			Assert.Contains(ContractDescription.GetContract(typeof(IClientPanel)).Operations, o => o.Name == "GetSettings");
			Assert.Contains(ContractDescription.GetContract(typeof(IUserPoint)).Operations, o => o.Name == "PushBlockData");
			// ISinhroInfo must expose exactly one operation.
			Assert.Single(ContractDescription.GetContract(typeof(ISinhroInfo)).Operations);

			var connector = ContractDescription.GetContract(typeof(IClientPanelConnector));
			Assert.Equal(SessionMode.Required, connector.SessionMode);
			Assert.Equal(typeof(IClientPanelConnectorCallback), connector.CallbackContractType);
			// In a duplex contract the callback operations are the ones whose first message goes
			// Output, from service to client; there must be four of them and every one must be
			// one-way.
			var callbacks = connector.Operations.Where(o => o.Messages[0].Direction == MessageDirection.Output).ToList();
			Assert.Equal(4, callbacks.Count);
			Assert.All(callbacks, o => Assert.True(o.IsOneWay));
		}

		[Fact]
		public void DataContractsCrossIntact()
		{
			Guid gidTicket = Guid.NewGuid();
			Assert.Equal(gidTicket, mRoundTrip(new STicket() { PkAccountId = 1, Ticket = gidTicket, Display = "d" }).Ticket);
			Assert.Equal("p", mRoundTrip(new SLogin() { Username = "u", Password = "p" }).Password);
			Assert.True(mRoundTrip(new SPartnership() { PartnershipId = 3, YearCode = "2024", RefreshProcedures = true }).RefreshProcedures);
			Assert.Equal(2, mRoundTrip(new STransfer() { Id = 1, DestinationStatus = 2 }).DestinationStatus);
			Assert.NotNull(mRoundTrip(new SSyncCommand()));
			Assert.Equal("m", mRoundTrip(new SEventLogEntry() { Message = "m" }).Message);
			Assert.Equal(-1, mRoundTrip(new SSqlColumn() { Name = "c", MaxLength = -1, Nullable = true }).MaxLength);
			Assert.Equal("db", mRoundTrip(new SSqlDatabase() { Id = 5, Name = "db" }).Name);
			Assert.Equal(9, mRoundTrip(new SSqlTable() { Id = 9, Name = "t" }).Id);

			var spec = new SPartnershipSpec() { PartnershipSpecId = 4, TableName = "t", Filter = "f", BreakOnException = true };
			// Clone must return a new instance that still carries every field checked after the
			// round trip below.
			var copy = (SPartnershipSpec)spec.Clone();
			Assert.NotSame(spec, copy);
			var back = mRoundTrip(copy);
			Assert.Equal(4, back.PartnershipSpecId);
			Assert.Equal("f", back.Filter);
			Assert.True(back.BreakOnException);
		}

		private static T mRoundTrip<T>(T data)
		{
			var serializer = new DataContractSerializer(typeof(T));
			var ms = new MemoryStream();
			serializer.WriteObject(ms, data);
			// Rewinds the stream after writing; without this ReadObject would start at the end and
			// find nothing to read.
			ms.Position = 0;
			return (T)serializer.ReadObject(ms);
		}
	}
}
