using System.Collections.Generic;
using System.Linq;

namespace Wizard.Plc
{
    /// <summary>
    /// One definition per function of the shipped list. Lookups take the function's Name; every
    /// name the code asks for is in the list.
    /// </summary>
    public class DefinitionList
    {
        public DefinitionList(IEnumerable<Base.Function> functions)
        {
            All = functions.Select(function => new Definition(function)).ToList();
        }

        public List<Definition> All { get; }

        public IEnumerable<Definition> Selected => All.Where(definition => definition.IsSelected);

        /// <summary>
        /// True when two selected functions share one input, which the PLC cannot tell apart.
        /// </summary>
        public bool HasErrors => Selected.GroupBy(definition => definition.IONumber).Any(group => group.Count() > 1);

        public bool IsSelected(string name) => Find(name).IsSelected;

        /// <summary>
        /// 0 when the function is not assigned.
        /// </summary>
        public int FindIONumber(string name) => Find(name).IONumber;

        public void Unselect(string name)
        {
            Find(name).IONumber = 0;
        }

        internal Definition Find(string name) => All.Find(definition => definition.Function.Name == name);
    }
}
