/*
 * Keeps three visibility flags for binding and derives the mill and lathe parameter visibilities
 * from them. The derived values are computed on each read rather than stored, so each setter must
 * raise PropertyChanged for its own name and for every derived value that reads its field. The
 * parameters start collapsed and both machine kinds start visible, so both derived values start
 * collapsed.
 */
using System.ComponentModel;
using System.Windows;

namespace Wizard.Pages
{
    /// <summary>
    /// Visibility of a page's parameter numbers, for binding. The mill and lathe values are shown
    /// only while the parameters and that machine kind are both visible.
    /// </summary>
    public class ParmVisibility : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts collapsed, so no parameter numbers show until a caller sets this to Visible.
        /// </summary>
        private Visibility parameterVisibility = Visibility.Collapsed;
        private Visibility millVisibility = Visibility.Visible;
        private Visibility latheVisibility = Visibility.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        public Visibility ParameterVisibility
        {
            get => parameterVisibility;
            set
            {
                // Both derived values read this field, so both are notified along with it.
                parameterVisibility = value;
                OnPropertyChanged("ParameterVisibility");
                OnPropertyChanged("MillParmVisibility");
                OnPropertyChanged("LatheParmVisibility");
            }
        }

        public Visibility MillVisibility
        {
            get => millVisibility;
            set
            {
                millVisibility = value;
                OnPropertyChanged("MillVisibility");
                OnPropertyChanged("MillParmVisibility");
            }
        }

        public Visibility LatheVisibility
        {
            get => latheVisibility;
            set
            {
                latheVisibility = value;
                OnPropertyChanged("LatheVisibility");
                OnPropertyChanged("LatheParmVisibility");
            }
        }

        public Visibility MillParmVisibility => Both(millVisibility);

        public Visibility LatheParmVisibility => Both(latheVisibility);

        /// <summary>
        /// Hidden counts as not visible. For example, parameters Visible and mill Hidden gives
        /// Collapsed.
        /// </summary>
        private Visibility Both(Visibility kindVisibility)
        {
            return parameterVisibility == Visibility.Visible && kindVisibility == Visibility.Visible
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
