using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Dialogs.Developer
{
    /// <summary>
    /// The developer window, opened by the Developer Options button (developer mode only). It
    /// lists the developer pages and shows the one chosen.
    /// </summary>
    public partial class Options : Window
    {
        public Options()
        {
            InitializeComponent();
            ListBoxPages.ItemsSource = Enum.GetValues(typeof(DeveloperPage));
            ListBoxPages.SelectedIndex = 0;
        }

        public static void Launch()
        {
            new Options { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void ListBoxPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((DeveloperPage)ListBoxPages.SelectedItem)
            {
                case DeveloperPage.FunctionEditor:
                    FramePage.Navigate(new FunctionEditor());
                    break;
            }
        }
    }
}
