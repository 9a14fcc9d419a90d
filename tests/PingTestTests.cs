/*
 * Checks that PingTest pings its address and logs the round-trip time as a whole number.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class PingTestTests : Host
{
	[Fact]
	public void Pings_its_address_and_logs_the_time()
	{
		var ping = new GameObject("Ping").AddComponent<PingTest>();
		ping.address = "127.0.0.1";
		// Up to 500 steps with 10 ms sleeps give the reply real time, about 5 s, to arrive.
		for (int i = 0; i < 500 && Engine.logs.Count == 0; i++)
		{
			Step();
			Thread.Sleep(10);
		}
		Assert.True(int.Parse(Engine.logs.Single()) >= 0);
	}
}
