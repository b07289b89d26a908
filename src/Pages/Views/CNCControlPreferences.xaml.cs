using System;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for CNCControlPreferences.xaml. The controls bind to
    /// Data.CncControlPreferencesData, except the password pair: UsePassword's getter sets Password
    /// and its setter stores Password, so code-behind reads them in that order and writes Password
    /// before UsePassword.
    /// </summary>
    public partial class CNCControlPreferences : Page, IWizardPage
    {
        private Data.CncControlPreferencesData preferences;

        public CNCControlPreferences(Data data)
        {
            InitializeComponent();
            ComboBoxDisplayActiveGCodes.ItemsSource = Enum.GetValues(typeof(DisplayActiveGCodes));
            ComboBoxDroDisplayUnit.ItemsSource = Enum.GetValues(typeof(Unit));
            Load(data);
        }

        public void Load(Data data)
        {
            preferences = data.CncControlPreferences;
            DataContext = preferences;
            CheckBoxUsePassword.IsChecked = preferences.UsePassword;
            TextBoxPassword.Text = preferences.Password.ToString();
        }

        public bool Save()
        {
            if (int.TryParse(TextBoxPassword.Text, out var password))
            {
                preferences.Password = password;
            }
            preferences.UsePassword = CheckBoxUsePassword.IsChecked == true;
            return true;
        }

        /// <summary>
        /// The page shows no parameter numbers.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
