/*
 * Checks at startup that the media player libraries wmp.dll and wmploc.dll are present, and offers
 * to copy and register bundled copies when they are missing. Run classifies the OS first. On
 * supported versions it shows a progress window on the calling thread while a worker thread runs
 * StartChecking, which looks in the default system folder, then in the output of the bundled
 * RegDllView tool, and finally asks the user through autoRegisterMediaPlayerDlls. The two threads
 * share the volatile Working, OK and AutoRegisteredDLLs flags and the process field p, which Run
 * kills if the progress bar fills first.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Threading;

static class DllCheck
{
    //const values for Operating System
    private const double WINDOWS_XP = 5.1;
    private const double WINDOWS_VISTA = 6.0;
    private const double WINDOWS_7 = 6.1;
    /// <summary>
    /// getOSSpecs stores exactly one of these four values in osVersion, and the code only compares
    /// against them with ==, so they act as tags rather than as numbers to calculate with.
    /// </summary>
    private const double UNSUPPORTED = -1.0;

    //variables set from os system function
    private static double osVersion = 0;
    /// <summary>
    /// Chooses between the SysWOW64 and System32 folders, both when checking for the DLLs and when
    /// installing them.
    /// </summary>
    private static bool is64BitOS = false;

    //Path to wmpDllPath. Can be empty if not retrieved from reg.
    private static string wmpDllPath;

    //inter-thread flags
    public static volatile bool Working = true;
    /// <summary>
    /// Set only at the end of autoRegisterMediaPlayerDlls, after a copy and registration succeeds.
    /// </summary>
    public static volatile bool AutoRegisteredDLLs = false;
    /// <summary>
    /// True when the libraries were found or registered, or when the check was skipped or its tool
    /// failed; read it only after Working is false.
    /// </summary>
    public static volatile bool OK = false;

    //static process in case thread needs to be aborted
    private static System.Diagnostics.Process p = null;


    

    /// <summary>
    /// Blocks the caller until Working is false. The form is kept painted by explicit Refresh calls
    /// inside the loop rather than by a message loop, so Run must be called on a thread that can
    /// own the form.
    /// </summary>
    public static void Run()
    {
        //Get OS specifications and set flags
        getOSSpecs();


        //at pre-load of application, check for operating system and confirm that it works
        if (osVersion != UNSUPPORTED)
        {
            //if os is well supported, show verification form
            DLLVerificationWin verificationForm = new DLLVerificationWin();
            // Show is non-modal, so Run goes straight on to start the worker and drive the bar
            // itself.
            verificationForm.Show();

            Thread workThread = new Thread(StartChecking);
            workThread.Start();


            // The full progress bar acts as the tool's timeout. Each pass sleeps 1 ms and steps five
            // times. When the bar fills, a RegDllView process still running is killed, and the
            // worker finishes the check and sets OK and Working itself.
            while (Working)
            {
                // Once the bar is full, this branch kills the tool and waits in Join until the
                // worker finishes, which clears Working and ends the loop on the next test.
                if (verificationForm.progressBar.Value == verificationForm.progressBar.Maximum)
                {
                    // Kill throws when the tool has not started or has already exited.
                    try { if (p != null) { p.Kill(); } } catch (InvalidOperationException) { }
                    // Join blocks this thread until the worker returns, including any time the
                    // user takes to answer the worker's prompt.
                    workThread.Join();
                }
                else
                {
                    Thread.Sleep(1);
                    verificationForm.Refresh();
                    // Five steps per pass. For example, a bar with Maximum 10000 and Step 1 fills
                    // after 2000 passes, at least 2 seconds given the 1 ms sleeps, plus repaint
                    // time.
                    for (int i = 0; i < 5; i++)
                    {
                        verificationForm.progressBar.PerformStep();
                    }
                    verificationForm.progressBar.Refresh();
                }
            }

            // Close hides the window and Dispose releases it, since Show was used instead of
            // ShowDialog.
            verificationForm.Close();
            verificationForm.Dispose();
        }
        else
        {
            // On unsupported versions no check runs, and the caller is told the libraries are
            // fine.
            OK = true;
            Working = false;
        }
    }

    /// <summary>
    /// Runs on the worker thread. OK is written before Working is cleared, so a reader that sees
    /// Working false also sees the final OK.
    /// </summary>
    private static void StartChecking()
    {
        if (mediaPlayerDllsExist())
        {
            OK = true;
        }
        else
        {
            OK = false;
        }
        Working = false;
    }


    private static void getOSSpecs()
    {
        int majVersion = 0;
        int minVersion = 0;

        majVersion = Environment.OSVersion.Version.Major;
        minVersion = Environment.OSVersion.Version.Minor;

        // Minor 1 and 2 both map to WINDOWS_XP because of the >= test; 5.0 falls through to
        // UNSUPPORTED.
        if (majVersion == 5 && minVersion >= 1)
        {
            osVersion = WINDOWS_XP;
        }
        else if (majVersion == 6 && minVersion == 0)
        {
            osVersion = WINDOWS_VISTA;
        }
        else if (majVersion == 6 && minVersion == 1)
        {
            osVersion = WINDOWS_7;
        }
        else
        {
            // Any other version, such as major 6 minor 2 or major 10, lands here, and Run then
            // skips the check entirely.
            osVersion = UNSUPPORTED;
        }

        // Describes the OS, not the process, so a 32-bit process on 64-bit Windows still uses the
        // SysWOW64 paths.
        is64BitOS = Environment.Is64BitOperatingSystem;

    }



    /// <summary>
    /// Returns true when both DLLs are found, when the user's install succeeds, or when the
    /// registry scan throws. Returns false only when the prompt is declined or the install fails.
    /// </summary>
    private static bool mediaPlayerDllsExist()
    {
        //start with assumption that game doesn't have proper dlls
        bool wmpExists = false;
        bool wmplocExists = false;

        //first check default dll path, instead of going through registry
        //based on windows OS and bit, check default dll directories
        //if not found in default paths, look at registry
        string sysDrive = Environment.ExpandEnvironmentVariables("%SystemDrive%");

        // On 64-bit Windows, SysWOW64 holds the 32-bit system DLLs.
        if (is64BitOS)
        {
            if (System.IO.File.Exists(sysDrive + "\\Windows\\SysWOW64\\wmp.dll")) { wmpExists = true; }
            if (System.IO.File.Exists(sysDrive + "\\Windows\\SysWOW64\\wmploc.dll")) { wmplocExists = true; }
        }
        else
        {
            if (System.IO.File.Exists(sysDrive + "\\Windows\\System32\\wmp.dll")) { wmpExists = true; }
            if (System.IO.File.Exists(sysDrive + "\\Windows\\System32\\wmploc.dll")) { wmplocExists = true; }
        }

        // Both files are needed for this fast path; if either is missing, the code goes on to the
        // registry scan.
        if (wmpExists && wmplocExists)
        {
            return true;
        }

        //if not found in default dll directories based off os architectere and bits, check registry
        //startup and hide regdllview, which sends required dlls to file
        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

        // Built from the current working directory, so the tool and its output file are found
        // relative to where the process was started, not where the executable lives.
        startInfo.FileName = System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\RegDllView.exe";
        startInfo.Arguments = "/stext registeredLibs";
        startInfo.WorkingDirectory = System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\";
        startInfo.CreateNoWindow = true;
        startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

        // Kept in the static field so Run can kill the tool when the progress bar fills.
        p = new System.Diagnostics.Process();
        p.StartInfo = startInfo;


        //wait for process to complete, max time 10s
        try
        {
            p.Start();
            // WaitForExit returns false after 10 seconds without stopping the tool; the code goes
            // on either way and sleeps one more second before opening the output file.
            p.WaitForExit(10000);
            Thread.Sleep(1000);

            //get available registered dlls from file
            using System.IO.FileStream regDllViewResultFile = new System.IO.FileStream(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\registeredLibs", System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using System.IO.StreamReader r = new System.IO.StreamReader(regDllViewResultFile);

            wmpDllPath = "";
            while (!r.EndOfStream)
            {
                string line = r.ReadLine();
                // Only the first line that mentions wmp.dll is used, because the loop breaks after
                // it.
                if (line.Contains("wmp.dll"))
                {
                    // Takes the text from two characters after the first colon up to just before
                    // the file name. For "Name: C:\Sys\wmp.dll" (length 20, colon at 4) the start
                    // is 6 and the length is 20-6-7=7, giving "C:\Sys\" with its trailing
                    // backslash.
                    wmpDllPath = line.Substring((line.IndexOf(':') + 2), (line.Length - (line.IndexOf(":") + 2) - ("wmp.dll").Length));
                    wmpExists = true;
                    break;
                }
            }

            r.Close();
            regDllViewResultFile.Close();
        }
        catch (Exception e)
        {
            // Any failure here, such as a missing tool, a tool killed before writing its output,
            // or an unreadable file, counts as success, so the game continues without prompting.
            return true;
        }


        //see if the required dlls can be found in the given paths
        if (wmpExists)
        {
            // wmploc.dll is expected in the same folder as the registered wmp.dll; the trailing
            // backslash kept in wmpDllPath lets plain concatenation form the path.
            if (System.IO.File.Exists(wmpDllPath + "wmploc.dll"))
            {
                return true;
            }
        }

        //if dlls couldn't be found automatically, prompt user if they would like to auto-register given file
        if (autoRegisterMediaPlayerDlls())
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Prompts on the worker thread. On Yes, copies the bundled DLL pair for the detected OS and
    /// architecture from Content\DLLCheck\Dlls into the system folder and launches regsvr32 on each
    /// file. Any exception shows its message and returns false.
    /// </summary>
    private static bool autoRegisterMediaPlayerDlls()
    {

       DialogResult result = MessageBox.Show("Required media player libraries not found. Game cannot continue without them. Install backup media libraries bundled with Spoids instead?", "Libraries Not Found", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
        // Declining skips everything and ends at the final return false.
        if (result == DialogResult.Yes)
        {
            string sysDrive = Environment.ExpandEnvironmentVariables("%SystemDrive%");

            if (osVersion == WINDOWS_XP) //handle copying and registering for WINDOWS XP
            {
                if (is64BitOS) //handle 64-bit installations
                {
                	try{
                            // File.Copy without an overwrite argument throws when the target file
                            // already exists; that exception lands in the catch and returns false.
                            System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinXP\\x64\\wmp.dll", sysDrive + "\\Windows\\SysWOW64\\wmp.dll");
                            System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinXP\\x64\\wmploc.dll", sysDrive + "\\Windows\\SysWOW64\\wmploc.dll");
                            // Process.Start launches regsvr32 without waiting, so returning true
                            // means the registrations were started, not that they finished. /s
                            // suppresses regsvr32's own message boxes.
                            System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmp.dll");
                            System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmploc.dll");
                        }
                        catch(Exception e)
                        {
                            MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                }
                else //32 bit os's
                {
                    try
                    {
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinXP\\x86\\wmp.dll", sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinXP\\x86\\wmploc.dll", sysDrive + "\\Windows\\System32\\wmploc.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmploc.dll");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                // The XP branches return here, before AutoRegisteredDLLs is set.
                return true;
            }
            else if (osVersion == WINDOWS_VISTA) //check for vista's specific dlls
            {
                if(is64BitOS) //if 64 bit os
                {
                    try
                    {
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinVista\\x64\\wmp.dll", sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinVista\\x64\\wmploc.dll"	, sysDrive + "\\Windows\\System32\\wmploc.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmp.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmploc.dll");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else //32 bit os
                {
                    try
                    {
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinVista\\x86\\wmp.dll", sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\WinVista\\x86\\wmploc.dll", sysDrive + "\\Windows\\System32\\wmploc.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmploc.dll");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                // The Vista branches also return here without setting AutoRegisteredDLLs.
                return true;
            }
            else if (osVersion == WINDOWS_7) //handle win 7 dlls
            {
                if(is64BitOS) //if 64 os
                {
                    try
                    {
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\Win7\\x64\\wmp.dll", sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\Win7\\x64\\wmploc.dll", sysDrive + "\\Windows\\System32\\wmploc.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmp.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\SysWOW64\\wmploc.dll");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else //32 bit os
                {
                    try
                    {
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\Win7\\x86\\wmp.dll", sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.IO.File.Copy(System.IO.Directory.GetCurrentDirectory().ToString() + "\\Content\\DLLCheck\\Dlls\\Win7\\x86\\wmploc.dll", sysDrive + "\\Windows\\System32\\wmploc.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmp.dll");
                        System.Diagnostics.Process.Start("regsvr32", "/s " + sysDrive + "\\Windows\\System32\\wmploc.dll");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "DLL Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            // Reached only from the Windows 7 branch, because the XP and Vista branches return
            // earlier and unsupported versions never start the check.
            AutoRegisteredDLLs = true;
            return true;
        }
        return false;
    }
}
