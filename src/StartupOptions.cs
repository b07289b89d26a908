using System;

namespace Wizard
{
    /// <summary>
    /// The command line options: --dev starts developer mode, and --board-rev N gives the board
    /// revision that developer mode uses instead of asking the board.
    /// </summary>
    public class StartupOptions
    {
        public bool IsDevMode { get; private set; }
        public int BoardRev { get; private set; }

        public static StartupOptions Parse(string[] args)
        {
            var options = new StartupOptions();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--dev")
                    options.IsDevMode = true;
                else if (args[i] == "--board-rev" && i + 1 < args.Length)
                    options.BoardRev = Convert.ToInt32(args[++i]);
            }
            return options;
        }
    }
}
