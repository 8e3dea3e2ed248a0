/*
 * Runs the leaderboard client against a live database and checks that failures leave readable text
 * on its messages stack, newest on top.
 */
using System;
using Xunit;

namespace Spoids.Tests
{
    /// <summary>
    /// Leaderboard data path against MariaDB (db/schema.sql loaded), found through SPOIDS_LEADERBOARD_SERVER.
    /// </summary>
    public class LeaderboardTests
    {
        /// <summary>
        /// The server is the local host when the variable is unset.
        /// </summary>
        static readonly string server = Environment.GetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER") ?? "127.0.0.1";

        internal static MySqlNetworking Net(string pass)
        {
            MySqlNetworking net = new MySqlNetworking();
            // User and database are fixed; only the password varies, so a wrong one tests a
            // refused login.
            net.setConnectionParameters("<db-user>", pass, server, "scores");
            return net;
        }

        [Fact]
        public void CommandAndQueryErrorsPushServerMessage()
        {
            MySqlNetworking net = Net("<db-password>");
            Assert.True(net.connect());
            // The test user may not drop tables: command returns false and pushes the server's
            // refusal.
            Assert.False(net.command("drop table global"));
            Assert.StartsWith("DROP command denied", net.messages.Peek());
            // A failed query returns an empty result, and its error is pushed above the earlier
            // progress message.
            Assert.Empty(net.query("select gamertag from nowhere"));
            Assert.Equal("Table 'scores.nowhere' doesn't exist", net.messages.Pop());
            Assert.Equal("Sending Query . . .", net.messages.Pop());
            net.disconnect();
        }

        [Fact]
        public void FailedConnectSaysWhy()
        {
            MySqlNetworking unset = new MySqlNetworking();
            // Connecting before any parameters are set fails before reaching a server.
            Assert.False(unset.connect());
            Assert.StartsWith("Connection parameters not set.", unset.messages.Peek());

            MySqlNetworking net = Net("wrong");
            Assert.False(net.connect());
            Assert.Equal("Connection attempt failed.", net.messages.Pop());
            Assert.Contains("Access denied for user", net.messages.Pop());
        }
    }
}
