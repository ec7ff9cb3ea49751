/*
 * Starts the Windows Forms app through the Visual Basic application framework so that only one
 * instance runs. A second launch is handed to the running instance, which restores and focuses its
 * main window, and the app exits once that form closes.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;

namespace tordenix.net.Utils.APM
{
    static class Program
    {
        /// <summary>
        /// Set in Main before Run, which blocks for the rest of the app's life.
        /// </summary>
        public static App app;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            app = new App();
            app.Run(args);
        } //Main()

        internal class App : WindowsFormsApplicationBase
        {
            public App()
            {
                IsSingleInstance = true;
                EnableVisualStyles = true;
                ShutdownStyle = ShutdownMode.AfterMainFormCloses;
            }

            protected override void OnCreateMainForm()
            {
                MainForm = new frmMain();
            }

            public Form AppForm
            {
                get
                {
                    return MainForm;
                }
            }

            protected override bool OnStartup(StartupEventArgs eventArgs)
            {
                return base.OnStartup(eventArgs);
            }

            protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
            {
                base.OnStartupNextInstance(eventArgs);
                // MainForm can still be null if a second launch arrives before the form exists.
                // Show brings back a hidden window, and Normal undoes a minimize before
                // activation.
                if (MainForm != null)
                {
                    MainForm.Show();
                    MainForm.WindowState = FormWindowState.Normal;
                    MainForm.Activate();
                    MainForm.Focus();
                }
            }
        }
    }
}
