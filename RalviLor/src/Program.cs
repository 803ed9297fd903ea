/*
 * Starts the app only when given exactly two arguments, a file path and an export choice, which it
 * passes to the main form. It first counts running processes with its own name and shows a warning
 * instead if another exists. Errors in either step are logged, not shown.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using RalviLor.Classes;
using log4net;
using System.Runtime.CompilerServices;

namespace RalviLor
{
    static class Program
    {
        /// <summary>
        /// Shared by both methods so failures in startup and in the instance check reach one log.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("RalviLor.Program");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(String[] args)
        {
            try
            {
                // Any other argument count makes the program exit without showing anything.
                if (args.Length == 2)
                {
                     String sFilepath = args[0];
                    String sExportAs = args[1];
                    if (CheckIfAppRunning())
                    {

                        // Only the warning is shown; this second instance then returns from Main
                        // and ends.
                        SysFramework.Tools.SysUtil.ShowAlert("PrinoVex Batch OST Converter", "Another instance of PrinoVex Batch OST Converter is already running. Please close    the previous instance and try it again.", SysFramework.Tools.Choice.Ok, SysFramework.Tools.IconType.Warning);
                       
                       
                    }
                    else
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new MainForm(sFilepath, sExportAs));
                    }
                  
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("RalviLor.Program->Main(): ", ex);
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Boolean CheckIfAppRunning()
        {
           bool isMultipleInstances = false;
            try
            {
                String currentprocess = Process.GetCurrentProcess().ProcessName;
                Process[] procs = Process.GetProcessesByName(currentprocess);
                // The list includes this process, so one match means it runs alone; with two
                // copies running the length is 2 and the check reports true.
                if (procs.Length > 1)
                {
                    isMultipleInstances = true;
                }
                procs[0].StartInfo.UseShellExecute = false;
                procs[0].StartInfo.RedirectStandardError = true;
                procs[0].StartInfo.RedirectStandardError = true;
                procs[0].StartInfo.Verb = "runas";
                foreach (Process proc in procs)
                {
                    proc.Dispose();
                }

            }
            catch (Exception ex)
            {
                // On any error the method returns false, so startup goes ahead as if this were the
                // only instance.
                m_objLogFile.Error("RalviLor.Program->CheckIfAppRunning(): ", ex);
            }
            return isMultipleInstances;
        }
    }
}
