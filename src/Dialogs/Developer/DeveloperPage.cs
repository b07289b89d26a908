/*
 * Enumerates developer pages; its single member, FunctionEditor, has the underlying value 0.
 */
namespace Wizard.Dialogs.Developer
{
    public enum DeveloperPage
    {
        FunctionEditor
    }
}
