/*
 * Tests the bit helpers, the range check for doubles and the check on an install folder, using
 * plain values and a temp folder of its own.
 */
using System.IO;
using Wizard.Utility;
using Wizard.Utility.Validation;
using Xunit;

namespace Wizard.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void BitRulesSetClearAndKeep()
        {
            // 5 is binary 101, so bit 2 is set and bit 1 is clear; setting bit 1 gives 111 = 7,
            // clearing bit 0 gives 100 = 4, and setting a set bit or clearing a clear one leaves
            // 5.
            Assert.True(GeneralUtils.IsBitSet(5, 2));
            Assert.False(GeneralUtils.IsBitSet(5, 1));
            Assert.Equal(7, GeneralUtils.ModifyBit(5, 1, true));
            Assert.Equal(4, GeneralUtils.ModifyBit(5, 0, false));
            Assert.Equal(5, GeneralUtils.ModifyBit(5, 2, true));
            Assert.Equal(5, GeneralUtils.ModifyBit(5, 1, false));
        }

        [Theory]
        [InlineData(12, 10, false)]
        [InlineData(-3, 0, false)]
        [InlineData(4, 4, true)]
        public void CheckRangeDoubleClampsOutsideTheRange(double value, double expected, bool success)
        {
            // With a range of 0 to 10, 12 is clamped to 10 and -3 to 0, both with success false; 4
            // is inside, so it stays 4 with success true.
            var check = new Limit.LimitCheckDouble { lowRange = 0, highRange = 10, storeValue = value };

            var result = Limit.CheckRangeDouble(check);

            Assert.Equal(expected, result.storeValue);
            Assert.Equal(success, result.success);
        }

        [Fact]
        public void InstallDirectoryNeedsTheMillOrLatheProgram()
        {
            var directory = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // An empty folder fails, and adding an empty cncm.exe is enough for it to pass.
                Assert.False(IO.IsValidInstallDirectory(directory));
                File.WriteAllText(Path.Combine(directory, "cncm.exe"), "");
                Assert.True(IO.IsValidInstallDirectory(directory));
            }
            finally
            {
                // Runs even when an assert fails, so the temp folder is always removed.
                Directory.Delete(directory, true);
            }
        }
    }
}
