/*
 * Lays out one grid row of controls per scale slot and copies values between those controls and
 * the arrays of Data.ScaleInputData. The constructor builds the rows once, sized from the length
 * of EncodesScaleAxis, so every other array Load and Save index must be at least that long. Load
 * keeps the ScaleInputData it was given in scales, and Save writes to that same object. AddToGrid
 * places each control and returns it with its own type, so AddRows can store it straight into the
 * typed arrays.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ScaleInput.xaml. Data.ScaleInputData keeps the nine scale inputs in
    /// public arrays, which a binding cannot reach, so code-behind builds one row per input, fills
    /// it on Load and reads it back on Save. Text that does not convert keeps the old value.
    /// </summary>
    public partial class ScaleInput : Page, IWizardPage
    {
        /// <summary>
        /// The object the last Load took; Save writes into this one, not into whatever Data holds
        /// by then.
        /// </summary>
        private Data.ScaleInputData scales;
        /// <summary>
        /// The six arrays are parallel: index i of each is a control in grid row i, and that row
        /// stands for slot i of every ScaleInputData array.
        /// </summary>
        private TextBox[] axisBoxes;
        private CheckBox[] enabledBoxes;
        private TextBox[] countsBoxes;
        private CheckBox[] displayBoxes;
        private TextBox[] velocityBoxes;
        private TextBox[] deadBandBoxes;

        public ScaleInput(Data data)
        {
            InitializeComponent();
            // Rows must exist before Load, because Load loops over axisBoxes.Length and indexes
            // every control array.
            AddRows(data.ScaleInput.EncodesScaleAxis.Length);
            Load(data);
        }

        public void Load(Data data)
        {
            scales = data.ScaleInput;
            for (var i = 0; i < axisBoxes.Length; i++)
            {
                axisBoxes[i].Text = scales.EncodesScaleAxis[i].ToString();
                enabledBoxes[i].IsChecked = scales.EncodesScaleEnabled[i];
                countsBoxes[i].Text = scales.EncodesScaleCounts[i].ToString();
                displayBoxes[i].IsChecked = scales.EncodesScaleDisplay[i];
                velocityBoxes[i].Text = scales.EncodesScaleVelocity[i].ToString();
                deadBandBoxes[i].Text = scales.EncodesScaleDeadBand[i].ToString();
            }
        }

        public bool Save()
        {
            for (var i = 0; i < axisBoxes.Length; i++)
            {
                // Only text of exactly one character is stored as the axis letter; empty or longer
                // text keeps the old value.
                if (axisBoxes[i].Text.Length == 1)
                {
                    scales.EncodesScaleAxis[i] = axisBoxes[i].Text[0];
                }
                // An unchecked or indeterminate box (IsChecked false or null) saves false.
                scales.EncodesScaleEnabled[i] = enabledBoxes[i].IsChecked == true;
                if (double.TryParse(countsBoxes[i].Text, out var counts))
                {
                    scales.EncodesScaleCounts[i] = counts;
                }
                scales.EncodesScaleDisplay[i] = displayBoxes[i].IsChecked == true;
                if (double.TryParse(velocityBoxes[i].Text, out var velocity))
                {
                    scales.EncodesScaleVelocity[i] = velocity;
                }
                if (int.TryParse(deadBandBoxes[i].Text, out var deadBand))
                {
                    scales.EncodesScaleDeadBand[i] = deadBand;
                }
            }
            return true;
        }

        /// <summary>
        /// The page shows no parameter numbers.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Slots 0-2 are controller inputs 1-3 and slots 3 and up are inputs 16 and up, as
        /// ScaleInputData saves them.
        /// </summary>
        private void AddRows(int count)
        {
            axisBoxes = new TextBox[count];
            enabledBoxes = new CheckBox[count];
            countsBoxes = new TextBox[count];
            displayBoxes = new CheckBox[count];
            velocityBoxes = new TextBox[count];
            deadBandBoxes = new TextBox[count];

            for (var i = 0; i < count; i++)
            {
                // Read before the add, so the count is the index of the row about to be added,
                // placed after any rows the XAML defines.
                var row = GridMain.RowDefinitions.Count;
                GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Slot 2 gives 2 + 1 = 3, slot 3 gives 3 + 13 = 16, and slot 8 gives 8 + 13 = 21.
                var input = i < 3 ? i + 1 : i + 13;
                AddToGrid(new Label { Content = "Scale input " + input + ":" }, row, 0);
                axisBoxes[i] = AddToGrid(new TextBox { Width = 40 }, row, 1);
                enabledBoxes[i] = AddToGrid(new CheckBox(), row, 2);
                countsBoxes[i] = AddToGrid(new TextBox { Width = 100 }, row, 3);
                displayBoxes[i] = AddToGrid(new CheckBox(), row, 4);
                velocityBoxes[i] = AddToGrid(new TextBox { Width = 100 }, row, 5);
                deadBandBoxes[i] = AddToGrid(new TextBox { Width = 100 }, row, 6);
            }
        }

        private T AddToGrid<T>(T element, int row, int column) where T : FrameworkElement
        {
            // Left alignment keeps each control at the Width it was given instead of stretching
            // across its column.
            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            GridMain.Children.Add(element);
            return element;
        }
    }
}
