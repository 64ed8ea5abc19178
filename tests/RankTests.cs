/*
 * Checks that the title screen's rank labels follow the answers of a ranking server run in-process
 * on the game's proxy port. The game first boots without the server and must still show a loading
 * value, then boots two profiles against the server.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RankTests
{
	[Fact]
	public void TheTitleShowsTheRanksThatTheServerGives()
	{
		Game.Start();
		Game.Run("wait 0.1");
		Assert.Contains("Root element is missing", Game.RunUntil(log => log.Contains("Root element is missing")));
		Assert.Contains("lbl_Value: Loading", Game.Run("show"));

		// The listener is bound before Serve starts and is stopped in finally, so the port is
		// freed even when an assertion throws.
		var listener = new TcpListener(IPAddress.Loopback, Game.ProxyPort);
		listener.Start();
		Task.Run(() => RankingServer.Program.Serve(listener));
		try
		{
			PlayerPrefs.SetInt(Constants.VirtualItemId(ItemType.Stars), 40);
			Game.Boot();
			Game.RunUntil(log => GameManager.StarsRank != 0);
			Assert.Contains("lbl_Value: #1\nlbl_Value: #1\nlbl_Value: #1", Game.Run("show").Replace("\r", ""));

			Game.NewPrefs();
			PlayerPrefs.SetInt("BestTime_1", 1000);
			PlayerPrefs.SetInt(Constants.VirtualItemId(ItemType.Stars), 10);
			Game.Boot();
			Game.RunUntil(log => GameManager.StarsRank != 0);
			var shown = Game.Run("show");
			// The first profile reported 40 stars. A new profile with 10 stars and a best time is
			// expected to keep #1 in the first two labels and drop to #2 in the third.
			Assert.Contains("lbl_Value: #1\nlbl_Value: #1\nlbl_Value: #2", shown.Replace("\r", ""));
		}
		finally
		{
			listener.Stop();
		}
	}
}
