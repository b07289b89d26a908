/*
 * Holds the fixed tool tip texts of the Tool Touch Off page's controls. They cover the touch off
 * input and device height, and the lathe stylus sizes and clearance.
 */
namespace Wizard.Resources.Strings
{
    /// <summary>
    /// Tool tips of the Tool Touch Off page.
    /// </summary>
    public static class ToolTips
    {
        public const string ToolTouchOff_TouchOffInputTextBoxToolTip = "The PLC input the touch off device is wired to.";
        /// <summary>
        /// A ticked box means normally open, so an unticked box means the input is normally closed.
        /// </summary>
        public const string ToolTouchOff_CheckBoxInputTypeToolTip = "Tick when the touch off input is normally open.";
        public const string ToolTouchOff_CheckBoxSubToolTouchDevToolTip = "Subtract the touch off device height from measured tool lengths.";
        public const string ToolTouchOff_TextBoxTouchOffHeightToolTip = "The height of the touch off device.";
        public const string ToolTouchOff_CheckBoxToolTouchDevZRefToolTip = "Use the touch off device to set the Z reference.";
        public const string ToolTouchOff_LatheXStylusSizeTextBoxToolTip = "The size of the stylus along X.";
        public const string ToolTouchOff_LatheZStylusSizeTextBoxToolTip = "The size of the stylus along Z.";
        public const string ToolTouchOff_LatheTTSafetyClearanceTextBoxToolTip = "The clearance kept from the stylus before measuring.";
    }
}
