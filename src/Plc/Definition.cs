using System;

namespace Wizard.Plc
{
    /// <summary>
    /// One PLC function with the input it is assigned to. IONumber 0 means unassigned, so
    /// IsSelected follows from it.
    /// </summary>
    public class Definition : IComparable<Definition>
    {
        public Definition(Base.Function function)
        {
            Function = function;
        }

        public Base.Function Function { get; }

        public int IONumber { get; set; }

        public bool IsSelected => IONumber != 0;

        /// <summary>
        /// Set from the controller's input inversion at start and written to the PLC configuration.
        /// </summary>
        public InputType State { get; set; }

        /// <summary>
        /// Pages list definitions by display name.
        /// </summary>
        public int CompareTo(Definition other)
        {
            return string.CompareOrdinal(Function.DisplayName, other.Function.DisplayName);
        }
    }
}
