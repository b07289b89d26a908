using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Wizard
{
    /// <summary>
    /// Builds a printable list of every page's settings (Ctrl+P), read from the page data objects.
    /// </summary>
    public class Printer
    {
        private readonly Data data;

        public Printer(Data data)
        {
            this.data = data;
        }

        public FlowDocument GetFlowDocument()
        {
            // A column wider than the page keeps the list in one column.
            var document = new FlowDocument { ColumnWidth = 1000, PagePadding = new Thickness(50), FontSize = 12 };

            foreach (var pageData in data.DataCollection)
            {
                document.Blocks.Add(new Paragraph(new Bold(new Run(pageData.GetType().Name))) { FontSize = 16 });
                var settings = new Paragraph();

                foreach (var property in pageData.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    settings.Inlines.Add(new Run(property.Name + ": " + property.GetValue(pageData)));
                    settings.Inlines.Add(new LineBreak());
                }

                document.Blocks.Add(settings);
            }

            return document;
        }
    }
}
