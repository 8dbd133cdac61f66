/*
 * Checks that RangeValue with bounds "0" and "255" accepts only whole-number text inside them.
 * Empty text, letters, a negative, a decimal and 256 all fail.
 */
using BX_struct_space;
using Xunit;

namespace Tests
{
    public class BX_structTests
    {
        [Theory]
        [InlineData("0", true)]
        [InlineData("255", true)]
        [InlineData("", false)]
        [InlineData("abc", false)]
        [InlineData("-1", false)]
        [InlineData("1.5", false)]
        [InlineData("256", false)]
        public void RangeValue_accepts_only_whole_numbers_within_bounds(string text, bool expected)
        {
            var r = new RangeValue("0", "255");
            r.current = text;
            Assert.Equal(expected, r.IsInRange());
        }
    }
}
