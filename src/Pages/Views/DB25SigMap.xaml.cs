using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for DB25SigMap.xaml. The header binds to Data.DB25SignalData; the map sits
    /// in a public field, which a binding cannot reach, so code-behind fills its enable value and
    /// one row per output pin on Load and reads them back on Save. Text that does not convert
    /// keeps the old value.
    /// </summary>
    public partial class DB25SigMap : Page, IWizardPage
    {
        private Data.DB25SignalData signal;
        private readonly List<TextBox> pinBoxes = new List<TextBox>();

        public DB25SigMap(Data data)
        {
            InitializeComponent();
            ComboBoxHeaderSelection.ItemsSource = Enum.GetValues(typeof(Header));
            AddPinRows(data.DB25Signal.AcornDB25Table.outMap.Count);
            Load(data);
        }

        public void Load(Data data)
        {
            signal = data.DB25Signal;
            DataContext = signal;
            TextBoxMapEnable.Text = signal.AcornDB25Table.mapEnable.ToString();
            for (var i = 0; i < pinBoxes.Count; i++)
            {
                pinBoxes[i].Text = signal.AcornDB25Table.outMap[i].PinNumber.ToString();
            }
        }

        public bool Save()
        {
            if (int.TryParse(TextBoxMapEnable.Text, out var mapEnable))
            {
                signal.AcornDB25Table.mapEnable = mapEnable;
            }
            for (var i = 0; i < pinBoxes.Count; i++)
            {
                if (int.TryParse(pinBoxes[i].Text, out var pin))
                {
                    signal.AcornDB25Table.outMap[i].PinNumber = pin;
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

        private void AddPinRows(int count)
        {
            for (var i = 0; i < count; i++)
            {
                var row = GridMain.RowDefinitions.Count;
                GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var label = new Label { Content = "Output " + (i + 1) + " pin:" };
                Grid.SetRow(label, row);
                GridMain.Children.Add(label);

                var pinBox = new TextBox { Width = 120, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(pinBox, row);
                Grid.SetColumn(pinBox, 1);
                GridMain.Children.Add(pinBox);
                pinBoxes.Add(pinBox);
            }
        }
    }
}
