using System.Linq;
using System.Windows;
using Wizard.DriveType;
using Wizard.Utility;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Asks for a name and saves the current configuration as a new drive. The caller,
    /// DriveTypeData.DoCreateNewDrive, reports a duplicate name itself and then reloads the drive
    /// list, so the new drive's file must be on disk when this closes.
    /// </summary>
    public partial class SaveDriveType : Window
    {
        private readonly Data data;
        private bool isDevMode;

        public SaveDriveType(Data data)
        {
            InitializeComponent();
            this.data = data;
            TextBoxName.Focus();
        }

        /// <summary>
        /// In developer mode the new drive is a default drive, saved with the shipped ones.
        /// </summary>
        public bool IsDevMode
        {
            set => isDevMode = value;
        }

        public bool NewDriveCreated { get; private set; }

        public Drive NewDrive { get; private set; }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextBoxName.Text))
            {
                MessageUtils.ShowErrorMessage("Please enter a Drive name.");
                return;
            }

            NewDrive = DriveType.Manager.CreateNewFrom(data);
            NewDrive.Name = TextBoxName.Text.Trim();
            NewDrive.IsCustom = !isDevMode;

            // An existing drive of that name is left untouched; the caller reports the duplicate.
            if (!DriveType.Manager.LoadDrives().Any(drive => drive.Name == NewDrive.Name))
            {
                DriveType.Manager.SaveDrive(NewDrive);
            }

            NewDriveCreated = true;
            Close();
        }
    }
}
