using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The DB25 output map: each output signal has its own parameter, which holds the pin it goes
    /// to.
    /// </summary>
    public class DB25Map
    {
        private const int OutputCount = 8;

        public int mapEnable;
        public List<DB25Pin> outMap = new List<DB25Pin>();

        public DB25Map()
        {
            for (var i = 0; i < OutputCount; i++)
            {
                outMap.Add(new DB25Pin { ParamNumber = (int)CNC12Parameters.ACORN_DB25_OUTPUT_MAP_BASE_PARM + i });
            }
        }
    }

    public class DB25Pin
    {
        public int PinNumber { get; set; }
        public int ParamNumber { get; set; }
    }
}
