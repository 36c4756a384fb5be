/*
 * Calls two value converters directly with the invariant culture. The fee converter labels a
 * positive balance "Credit", a negative one "Due" and zero with an empty string. The meal
 * converter adds " Overdrawn" only below zero.
 */
using System.Globalization;
using Student360Mobile.Converters;
using Xunit;

namespace Student360Mobile.Tests
{
    public class ConvertersTests
    {
        [Theory]
        [InlineData(12.5, "Credit")]
        [InlineData(-3.0, "Due")]
        [InlineData(0.0, "")]
        public void FeeBalanceSaysCreditOrDue(double balance, string expected)
        {
            Assert.Equal(expected, new FeeDueCreditConverter().Convert(balance, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void MealBalanceBelowZeroIsOverdrawn()
        {
            var converter = new DoubleToCurrencyWithBalanceDescriptorConverter();
            // The minus sign comes after the dollar sign, not in parentheses, so this expected
            // text fixes that format.
            Assert.Equal("$-4.50 Overdrawn", converter.Convert(-4.5, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("$4.50", converter.Convert(4.5, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
