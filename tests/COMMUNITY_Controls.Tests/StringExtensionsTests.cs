/*
 * Tests for the KeyValue, Left and Right string extension methods, including their empty and
 * out-of-range cases.
 */
using Xunit;

namespace COMMUNITY_Controls.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void KeyValue_ReturnsTextBetweenKeyAndClosing()
        {
            const string values = "SYSTEM<Nintendo/>GAME<Super Mario Bros/>YEAR<1985/>";
            Assert.Equal("Super Mario Bros", values.KeyValue("GAME"));
            // A missing key, a value with no closing tag and an empty string all yield an empty
            // string.
            Assert.Equal("", values.KeyValue("PUBLISHER"));
            Assert.Equal("", "GAME<unclosed".KeyValue("GAME"));
            Assert.Equal("", "".KeyValue("GAME"));
        }

        [Fact]
        public void LeftAndRight_CutFromEachEnd()
        {
            Assert.Equal("Super", "Super Mario".Left(5));
            // A negative count cuts the same as its absolute value, and a count longer than the
            // string returns it whole.
            Assert.Equal("Super", "Super Mario".Left(-5));
            Assert.Equal("Mario", "Mario".Left(10));
            Assert.Equal("Mario", "Super Mario".Right(5));
        }
    }
}
