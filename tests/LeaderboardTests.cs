using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

namespace Spoids.Tests
{
    /// <summary>
    /// Leaderboard data path against MariaDB (db/schema.sql loaded), found through SPOIDS_LEADERBOARD_SERVER.
    /// </summary>
    public class LeaderboardTests
    {
        static readonly string server;

        // Set before any LeaderBoardsConnection reads it, so no test ever reaches the code's default address.
        static LeaderboardTests()
        {
            server = Environment.GetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER") ?? "127.0.0.1";
            Environment.SetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER", server);
        }

        static MySqlNetworking Net(string pass)
        {
            MySqlNetworking net = new MySqlNetworking();
            net.setConnectionParameters("<db-user>", pass, server, "scores");
            return net;
        }

        [Fact]
        public void ConnectionReadsRowsInScoreOrder()
        {
            MySqlNetworking net = Net("<db-password>");
            Assert.True(net.connect());
            Assert.True(net.command("delete from global where gamertag like 'lbtest%'"));
            Assert.True(net.command("insert into global values ('lbtestB', 200, 'EU'), ('lbtestA', 300, 'NA'), ('lbtestC', 100, 'JP')"));
            Assert.Equal("Command sent successfully.", net.messages.Peek());
            net.disconnect();

            LeaderBoardsConnection lb = new LeaderBoardsConnection();
            for (int i = 0; i < 1000 && !lb.connectionComplete(); i++)
            {
                lb.update(16);
                Thread.Sleep(10);
            }

            Assert.True(lb.connectionComplete());
            Assert.Equal(new[] { "lbtestA 300 NA", "lbtestB 200 EU", "lbtestC 100 JP" },
                LeaderBoardsData.getCompleteListing().Where(e => e.gamerTag.StartsWith("lbtest")).Select(e => e.gamerTag + " " + e.score + " " + e.region));
        }

        [Fact]
        public void CommandAndQueryErrorsPushServerMessage()
        {
            MySqlNetworking net = Net("<db-password>");
            Assert.True(net.connect());
            Assert.False(net.command("drop table global"));
            Assert.StartsWith("DROP command denied", net.messages.Peek());
            Assert.Empty(net.query("select gamertag from nowhere"));
            Assert.Equal("Query sent successfully.", net.messages.Pop());
            Assert.Equal("Table 'scores.nowhere' doesn't exist", net.messages.Pop());
            net.disconnect();
        }

        [Fact]
        public void FailedConnectSaysWhy()
        {
            MySqlNetworking unset = new MySqlNetworking();
            Assert.False(unset.connect());
            Assert.StartsWith("Connection parameters not set.", unset.messages.Peek());

            MySqlNetworking net = Net("wrong");
            Assert.False(net.connect());
            Assert.Equal("Connection attempt failed.", net.messages.Pop());
            Assert.Contains("Access denied for user", net.messages.Pop());
        }
    }
}
