using System;
using System.Globalization;

namespace Wizard.Plc.Base
{
    /// <summary>
    /// The date of a PLC program, written "M-dd-yyyy". It tells whether a machine's PLC
    /// configuration is older than the PLC program shipped with the wizard. The default value is
    /// 1-01-0001, which MainWindow reads as "no date".
    /// </summary>
    public struct Date
    {
        private const string Format = "M-dd-yyyy";
        private readonly DateTime value;

        private Date(DateTime value)
        {
            this.value = value;
        }

        public static Date Parse(string text)
        {
            return new Date(DateTime.ParseExact(text, Format, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return value.ToString(Format, CultureInfo.InvariantCulture);
        }

        public static bool operator <(Date a, Date b) => a.value < b.value;
        public static bool operator >(Date a, Date b) => a.value > b.value;
        public static bool operator ==(Date a, Date b) => a.value == b.value;
        public static bool operator !=(Date a, Date b) => a.value != b.value;

        public override bool Equals(object obj) => obj is Date other && this == other;
        public override int GetHashCode() => value.GetHashCode();
    }
}
