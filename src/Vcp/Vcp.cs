using System.IO;

namespace Wizard.Vcp
{
    /// <summary>
    /// The on-screen operator panel layout the control software shows, written to its VCP options
    /// file as one line with the layout name, e.g. "mill_vcp".
    /// </summary>
    public static class Vcp
    {
        private const string OptionsFile = "VcpOptions.txt";
        private static string layout;

        /// <summary>
        /// The layout follows the machine kind and the panel choice. A custom PLC gets the basic
        /// layout, whose buttons do not rely on the wizard's PLC functions.
        /// </summary>
        public static void Load()
        {
            var window = MainWindow.mainWindow;
            var kind = window.IsLathe ? "lathe" : window.IsRouter ? "router" : window.IsPlasma ? "plasma" : "mill";
            var panel = MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.JogPanel ? "jogpanel" : "vcp";
            layout = kind + "_" + panel + (MainWindow.wizardSettings.CustomPLC ? "_basic" : "");
        }

        /// <summary>
        /// Works the layout out again first, because the VCP page may have changed the panel
        /// choice since Load.
        /// </summary>
        public static void Save()
        {
            Load();
            File.WriteAllText(OptionsFile, layout + System.Environment.NewLine);
        }
    }
}
