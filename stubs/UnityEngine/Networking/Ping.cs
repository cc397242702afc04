// Stand-in for UnityEngine.Ping (Unity is not rebuilt here): a real ICMP echo through System.Net; time is the round
// trip in milliseconds, or -1 when no answer came. The address the game names is never contacted: the setting
// PING_ADDRESS (default 127.0.0.1, this machine) says where the echo goes.
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		private int m_Time = -1;
		private int m_Done;

		public Ping(string address)
		{
			address = System.Environment.GetEnvironmentVariable("PING_ADDRESS") ?? "127.0.0.1";
			Task.Run(async () =>
			{
				int roundTrip = -1;
				try
				{
					using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
					{
						System.Net.NetworkInformation.PingReply reply = await ping.SendPingAsync(address, 5000).ConfigureAwait(false);
						if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) roundTrip = (int)reply.RoundtripTime;
					}
				}
				catch (System.Exception)
				{
				}
				Volatile.Write(ref m_Time, roundTrip);
				Volatile.Write(ref m_Done, 1);
			});
		}

		public bool isDone
		{
			get { return Volatile.Read(ref m_Done) == 1; }
		}

		public int time
		{
			get { return isDone ? Volatile.Read(ref m_Time) : -1; }
		}
	}
}
