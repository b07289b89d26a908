namespace Wizard
{
    /// <summary>
    /// Who owns the homing program: the wizard writes a standard one, a custom one is left alone.
    /// </summary>
    public enum HomeFileType
    {
        Standard = 0,
        Custom = 1
    }
}
