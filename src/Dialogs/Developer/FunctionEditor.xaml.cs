using System.Windows;
using System.Windows.Controls;
using Wizard.Plc;

namespace Wizard.Dialogs.Developer
{
    /// <summary>
    /// Edits the shipped PLC function list and writes it back to the program's folder. Axis and
    /// Direction cells stay empty for input functions, which have neither.
    /// </summary>
    public partial class FunctionEditor : Page
    {
        private readonly FunctionList functions = FunctionList.Load(FunctionList.ShippedPath);

        public FunctionEditor()
        {
            InitializeComponent();
            DataContext = functions;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            functions.Save(FunctionList.ShippedPath);
        }
    }
}
