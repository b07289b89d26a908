using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for DriveTypePage.xaml. The page only shows and wires Data.DriveTypeData,
    /// which holds the drive lists and does the work.
    /// </summary>
    public partial class DriveTypePage : Page, IWizardPage
    {
        public DriveTypePage(Data data)
        {
            InitializeComponent();

            // Data lives as long as the window, so the handlers are wired once here; Load only
            // rebinds.
            ListBoxDefaultDrives.SelectionChanged += data.DriveType.OnDriveSelectionChanged;
            ListBoxCustomDrives.SelectionChanged += data.DriveType.OnDriveSelectionChanged;
            ButtonLoad.Click += data.DriveType.DoLoadDrive;
            ButtonCreate.Click += data.DriveType.DoCreateNewDrive;
            ButtonOverwrite.Click += data.DriveType.DoOverwriteDrive;
            ButtonDelete.Click += data.DriveType.DoDeleteDrive;
            ButtonImport.Click += data.DriveType.DoImportDrive;
            ButtonExport.Click += data.DriveType.DoExportDrive;

            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.DriveType;
        }

        /// <summary>
        /// DriveTypeData already holds the loaded drive, so there is nothing to write back.
        /// </summary>
        public bool Save()
        {
            return true;
        }

        /// <summary>
        /// The page shows no parameter numbers, so there is no visibility to pick up.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
