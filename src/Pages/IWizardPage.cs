namespace Wizard.Pages
{
    /// <summary>
    /// A page the navigator shows: Load fills it from Data, Save writes it back, Refresh picks up
    /// the parameter visibility.
    /// </summary>
    public interface IWizardPage
    {
        void Load(Data data);
        bool Save();
        void Refresh();
    }
}
