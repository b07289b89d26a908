/*
 * Edits the torch preferences: whether to use G28, and an X and Y position, taken from the
 * TorchPreferences section of the shared wizard data. Load fills the controls, Save validates both
 * positions and writes them back, and one binding source drives the visibility of the three
 * parameter labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for TorchPreferences.xaml
    /// </summary>
    public partial class TorchPreferences : Page, IWizardPage
    {
        /// <summary>
        /// Keeps the TorchPreferences section of the data given to Load, so Save updates that
        /// shared object.
        /// </summary>
        private Data.TorchPreferencesData data;

        public TorchPreferences(Data data)
        {
            InitializeComponent();
            SetBindings();
            Load(data);
        }

        private ParmVisibility parmVisibility = new ParmVisibility();

        #region Methods

        public void Load(Data data)
        {
            this.data = data.TorchPreferences;
            CheckBoxG28Switch.IsChecked = data.TorchPreferences.UseG28;
            TextBoxXPosition.Text = data.TorchPreferences.Xposition.ToString();
            TextBoxYPosition.Text = data.TorchPreferences.Yposition.ToString();
        }

        /// <summary>
        /// The G28 flag is stored before validation, so it is kept even when an invalid position
        /// makes this return false. Both positions are written only when both parse.
        /// </summary>
        public bool Save()
        {
           
            data.UseG28 = CheckBoxG28Switch.IsChecked.Value;
            if (!Utility.Validation.Number.IsValidNumber(TextBoxXPosition.Text, out double xPosition) ||
                !Utility.Validation.Number.IsValidNumber(TextBoxYPosition.Text, out double yPosition))
            {
                return false;
            }
            data.Xposition = xPosition;
            data.Yposition = yPosition;

            return true;
        }

        /// <summary>
        /// Pushes the main window's current parameter-display flag to the object the three label
        /// bindings read from.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Sets the initial flag and then binds the Visibility of each of the three parameter
        /// labels to it.
        /// </summary>
        private void SetBindings()
        {
            //Bind Parm Values Visibilty
            this.parmVisibility.ParameterVisibility =
                MainWindow.mainWindow.ParametersVisible;

            var bindingG28 = new Binding("ParameterVisibility");
            var bindingXPosition = new Binding("ParameterVisibility");
            var bindingYPosition = new Binding("ParameterVisibility");

            bindingG28.Source = this.parmVisibility;
            bindingXPosition.Source = this.parmVisibility;
            bindingYPosition.Source = this.parmVisibility;

            this.g28ParmValue.SetBinding(UIElement.VisibilityProperty, bindingG28);
            this.xPositionParmValue.SetBinding(UIElement.VisibilityProperty, bindingXPosition);
            this.yPositionParmValue.SetBinding(UIElement.VisibilityProperty, bindingYPosition);
        }

        #endregion Methods
    }
}
