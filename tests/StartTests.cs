/*
 * Tests the game's start-up paths: the order of screens that GameFixture recorded at launch, plus
 * two private static methods of Spoids.Program, called by reflection. One moves settings and save
 * files from the working directory into HOME's save folder; the other writes a crash report into
 * ErrorLogs.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Spoids.Tests
{
    [Collection("game")]
    public class StartTests
    {
        [Fact]
        public void StartShowsTheIntroThenTheLevelSelection()
        {
            Assert.Equal(new[] { typeof(CompanyIntro), typeof(LevelSelection) }, GameFixture.screensSeen);
        }

        [Fact]
        public void OldFilesBesideTheGameMoveIntoANewSaveFolder()
        {
            string home = Directory.CreateTempSubdirectory("spoids-migrate").FullName;
            // HOME points at a fresh temporary folder so the migration writes there; finally
            // restores the fixture's home.
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                // The old files are written in the working directory, where the migration looks
                // for them.
                File.WriteAllText("settings.xml", "<Settings />");
                File.WriteAllText("playerData.spdsav", "save");
                typeof(SpoidsGame).Assembly.GetType("Spoids.Program")
                    .GetMethod("userFileMigrationCheck", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                Assert.Equal("<Settings />", File.ReadAllText(home + "/Documents/My Games/Spoids/settings.xml"));
                Assert.Equal("save", File.ReadAllText(home + "/Documents/My Games/Spoids/playerData.spdsav"));
                // The files were moved, not copied.
                Assert.False(File.Exists("settings.xml") || File.Exists("playerData.spdsav"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", GameFixture.home);
            }
        }

        [Fact]
        public void ACrashIsLoggedInTheErrorLogsFolder()
        {
            // Earlier logs are removed, so the match below can only come from this crash.
            if (Directory.Exists("ErrorLogs"))
                Directory.Delete("ErrorLogs", true);
            Directory.CreateDirectory("ErrorLogs");
            typeof(SpoidsGame).Assembly.GetType("Spoids.Program")
                .GetMethod("handleCrashLogging", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new InvalidOperationException("boom") });

            // The log written for the exception contains its message.
            Assert.Contains(Directory.GetFiles("ErrorLogs"), f => File.ReadAllText(f).Contains("boom"));
        }
    }
}
