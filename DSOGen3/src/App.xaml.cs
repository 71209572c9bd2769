/*
 * The program's start: creates App.Context, which the sections read in their constructors, and then
 * the main window.
 */
using System.Windows;

namespace DSOGen3
{
    public partial class App : Application
    {
        /// <summary>
        /// The connection context, created at start-up before the main window.
        /// </summary>
        public static ConnectionContext Context { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Context = new ConnectionContext();
            new MainWindow().Show();
        }
    }
}
