/*
 * Entry point that picks a startup mode from the command line and runs one WinForms form. A named
 * mutex built from Capabilities is opened or created first. The arguments are scanned once:
 * switches set flags, existing files are kept, and .SDAM files go to the macro engine instead of
 * the list. The flags are then checked in a fixed order: help, Office mode, diagnostics utility,
 * then the main form with the collected files. With no arguments a plain MainForm runs, and every
 * mode sets up the application language before building its form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace BelsaTra.Program
{
    static class Program
    {
        private static Mutex myMutex = null;

        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool newInstance = false;

            Capabilities cap = new Capabilities();

            string mutexID = cap.SolidApplication + " Mutex";
            try
            {
                // OpenExisting throws WaitHandleCannotBeOpenedException when no mutex of this name
                // exists yet, and that is the only path that sets newInstance.
                myMutex = Mutex.OpenExisting(mutexID);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                newInstance = true;
            }
            if (newInstance)
            {
                // Created with initiallyOwned false, so this process holds a handle without owning
                // the mutex; newInstance is read only here.
                myMutex = new Mutex(false, mutexID);
            }


            #region Arguments Demand
            //If there is at least one argument in input the application must process files from Drag&Drop or From terminal, otherwise normal mode
            if (args.Count() > 0)
            {
                // These flags only record which switches appeared, and their precedence is decided
                // after the loop, so switch order does not matter except among the office
                // switches, where the last one wins.
                bool help = false;
                bool restoreFromMemory = false;
                bool addin = false;
                bool utility = false;
                OfficeCalledType officeType = OfficeCalledType.None;
                List<string> argumentsList = new List<string>();

                //Takes arguments and puts it in a List
                //We consider D&D, OfficeCalled or through terminal calls with Switches on
                foreach (string argument in args)
                {
                    //Macro Argument can be activated from terminal call
                    if (argument.ToUpperInvariant() == "/M")
                    {
                        BelsaTra.App.MacroEngine.IsActive = true;
                        continue;
                    }

                    // Each switch is matched against the upper-cased argument, so /h and /H are
                    // equal, and a matched switch skips the file checks below.
                    if (string.Compare("/H", argument.ToUpperInvariant()) == 0)
                    {
                        help = true;
                        continue;
                    }

                    if (string.Compare("/R", argument.ToUpperInvariant()) == 0)
                    {
                        restoreFromMemory = true;
                        continue;
                    }

                    if (string.Compare("-OP", argument.ToUpperInvariant()) == 0)
                    {
                        officeType = OfficeCalledType.Pdf;
                        continue;
                    }

                    if (string.Compare("-OI", argument.ToUpperInvariant()) == 0)
                    {
                        officeType = OfficeCalledType.Image;
                        continue;
                    }

                    if (string.Compare("-OS", argument.ToUpperInvariant()) == 0)
                    {
                        officeType = OfficeCalledType.Scan;
                        continue;
                    }

                    if (string.Compare("/E", argument.ToUpperInvariant()) == 0)
                    {
                        utility = true;
                        continue;
                    }

                    //Don't add empty or nulls arguments and path that doesn't exist
                    if (string.IsNullOrEmpty(argument))
                        continue;

                    // Paths that are not existing files, including directories, are dropped
                    // without notice.
                    if (!File.Exists(argument))
                        continue;

                    // .SDAM files turn on the macro engine and become its AutoExec file instead of
                    // joining the list; if there are several, the last one is kept.
                    if (Path.GetExtension(argument).ToUpperInvariant() == ".SDAM")
                    {
                        BelsaTra.App.MacroEngine.IsActive = true;
                        BelsaTra.App.MacroEngine.AutoExec = argument;
                        continue;
                    }

                    argumentsList.Add(argument);
                    
                }

                // Help takes precedence over every other switch and file: it shows the Support
                // window and exits.
                if (help)
                {
                    BelsaTra.App.Application appHelp = BelsaTra.App.Application.Instance;
                    appHelp.SetupApplicationLanguage();

                    Application.EnableVisualStyles();

                    BelsaTra.App.Support sWindow = new BelsaTra.App.Support(ref appHelp, true, cap);
                    sWindow.StartPosition = FormStartPosition.WindowsDefaultLocation;

                    sWindow.ShowSupport();

                    Application.Run(sWindow);

                    return;
                }
                
                if (officeType != OfficeCalledType.None)
                {
                    BelsaTra.App.Application appOffice = BelsaTra.App.Application.Instance;
                    appOffice.SetupApplicationLanguage();

                    // Office mode reads the path from the raw argument after the last office
                    // switch, not from the filtered list; with none after it the path is null.
                    int officeIndex = Array.FindLastIndex(args, a => new[] { "-OP", "-OI", "-OS" }.Contains(a.ToUpperInvariant()));
                    // Example: args {"-op", "a.pdf"} gives index 0 and path "a.pdf"; args {"x",
                    // "-OI"} gives index 1, and 2 < 2 fails, so null is passed. The path is taken
                    // as is, without the existence check used for the list.
                    MainForm mOffice = new MainForm(officeType, officeIndex + 1 < args.Length ? args[officeIndex + 1] : null);

                    Application.EnableVisualStyles();

                    // If the form closed itself during construction, nothing is run and control
                    // reaches the final return.
                    if (!mOffice.IsClosed)
                    {
                        Application.Run(mOffice);
                        return;
                    }
                }
                else
                {
                    // Diagnostics (/E) is honoured only when no office switch was given.
                    if (utility)
                    {
                        BelsaTra.App.Application appDiagnostics = BelsaTra.App.Application.Instance;
                        appDiagnostics.SetupApplicationLanguage();

                        Application.EnableVisualStyles();
                        Diagnostics dForm = new Diagnostics(ref appDiagnostics, ref cap);
                        Application.Run(dForm);
                        
                        return;
                    }

                    if (restoreFromMemory)
                    {
                        // With /R, startup waits two seconds before building the main form.
                        Thread.Sleep(2000);
                    }
                        
                    BelsaTra.App.Application appMain = BelsaTra.App.Application.Instance;
                    appMain.SetupApplicationLanguage();

                    // This is also reached when only switches such as /M or /R were given, and
                    // then the list is empty.
                    MainForm mForm = new MainForm(argumentsList);

                    Application.EnableVisualStyles();

                    Application.Run(mForm);
                    return;
                }

                return;
            }
            #endregion

            // Without any argument the main form opens with no files.
            BelsaTra.App.Application appNew = BelsaTra.App.Application.Instance;
            appNew.SetupApplicationLanguage();

            MainForm mainForm = new MainForm();

            Application.EnableVisualStyles();

            Application.Run(mainForm);
        }
    }
}
