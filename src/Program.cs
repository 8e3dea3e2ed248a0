/*
 * Entry point that runs SpoidsGame only after the platform checks pass: a single-instance mutex, a
 * DLL check and a user-data migration prompt. The game runs inside a catch-all that writes a crash
 * log and shows the error. handlePlatformPrerequisites takes the mutex, and it is released either
 * in onExit or on each path that gives up after owning it, so a second launch finds it held and
 * stops.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;

namespace Spoids
{
    static class Program
    {
        private static Mutex singleInstanceMutex;

        static void Main(string[] args)
        {
            if (!Program.handlePlatformPrerequisites())
                return;

            // The per-user folder is created only after the migration check has run. That check
            // skips its prompt once this folder exists, so a first launch still gets to see the
            // old files.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/My Games/Spoids"))
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/My Games/Spoids");
                
            try
            {
                using (SpoidsGame game = new SpoidsGame())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                // handleCrashLogging swallows its own failures, so the message box still appears.
                Program.handleCrashLogging(e);
                MessageBox.Show(e.Source + Environment.NewLine + Environment.NewLine + e.Message,
                                "Execution Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                
            }
            // This runs after both a normal exit and a caught crash, because the catch does not
            // rethrow. A failed prerequisite check returns earlier, so the mutex is never released
            // twice.
            Program.onExit();
        }

        /// <summary>
        /// Each message and stack trace is appended while walking InnerException until null, so the
        /// outermost exception comes first.
        /// </summary>
        public static string FlattenException(Exception exception)
        {
          var stringBuilder = new StringBuilder();

          while (exception != null)
          {
            stringBuilder.AppendLine(exception.Message);
            stringBuilder.AppendLine(exception.StackTrace);

            exception = exception.InnerException;
          }

          return stringBuilder.ToString();
        }

        private static void handleCrashLogging(Exception e)
        {
            try
            {
                String[] lines = { e.Source, Program.FlattenException(e) };
                // Slashes, spaces and colons from the local date and time are replaced to form the
                // file name. ToShortTimeString has minute resolution, so two crashes within the
                // same minute write to the same file name.
                String fileName = Directory.GetCurrentDirectory().ToString() + "/ErrorLogs/" + DateTime.Now.ToShortDateString().Replace("/", "-") + "-" +
                                                                     DateTime.Now.ToShortTimeString().Replace("/", "-").Replace(" ", "").Replace(":", "-") + ".txt";
                File.WriteAllLines(fileName, lines);
            }
            catch (Exception)
            {
            }
        }

        private static void onExit()
        {
            // ReleaseMutex has to run on the thread that owns the mutex, which here is the main
            // thread that created it.
            singleInstanceMutex.ReleaseMutex();
        }

        /* 
         *  Makes sure the game is allowed to run.
         */
        private static bool handlePlatformPrerequisites()
        {
            bool ownsHandle = false;

            // ownsHandle is true only when this call created the named mutex, and with
            // initiallyOwned set this process then owns it. If it is false, another instance
            // already holds it.
            Program.singleInstanceMutex = new Mutex(true, "SpoidsSingleInstanceMutex", out ownsHandle);
            if (!ownsHandle)
            {
                MessageBox.Show("Another instance of Spoids is already running.", "Game Running", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            GC.KeepAlive(Program.singleInstanceMutex);
            
            // DllCheck.Run runs on a worker thread while this thread polls Working every
            // millisecond, so this method blocks until the check ends.
            Thread DLLCheckThread = new Thread(DllCheck.Run);
            DLLCheckThread.Start();
            while (DllCheck.Working)
                Thread.Sleep(1);

            // The mutex is released before the restart so that the new process can acquire it.
            // Returning false makes Main stop this one.
            if (DllCheck.AutoRegisteredDLLs)
            {
                Program.singleInstanceMutex.ReleaseMutex();
                Application.Restart();
                Application.ExitThread();
                return false;
            }
            if (!DllCheck.OK)
            {
                Program.singleInstanceMutex.ReleaseMutex();
                return false;
            }

            Program.userFileMigrationCheck();
            Application.VisualStyleState = System.Windows.Forms.VisualStyles.VisualStyleState.NoneEnabled;
            return true;
        }

        private static void userFileMigrationCheck()
        {
            // If the per-user folder already exists, the check ends here without looking for old
            // files.
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + "/My Games/Spoids"))
                return;

            bool oldSettingsExist = false;
            bool oldDataExists = false;
            // Old files are looked for relative to the current working directory. The dialog opens
            // only if at least one of them exists, and it is told which ones.
            if (File.Exists("settings.xml"))
                oldSettingsExist = true;
            if (File.Exists("playerData.spdsav"))
                oldDataExists = true;
            if (!oldSettingsExist && !oldDataExists)
                return;           

            DataMigrationWin win = new DataMigrationWin();
            win.ShowDialog(oldSettingsExist, oldDataExists);
        }

    }
}
