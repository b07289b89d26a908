namespace Wizard.Interfaces
{
    /// <summary>
    /// The settings behind one page: Load reads them from the control software, Save writes them
    /// back.
    /// </summary>
    public interface IPageData
    {
        void Load();
        void Save();
    }
}
