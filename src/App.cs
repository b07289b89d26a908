using System;
using System.Windows;

namespace Wizard
{
    /// <summary>
    /// The application and its entry point.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var app = new App();
            app.Run(new MainWindow(StartupOptions.Parse(args)));
        }
    }
}
