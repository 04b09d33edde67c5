/*
 * Checks static helpers without starting a game: the number formatting in UIManager and the hash
 * check in Security. The assembly attribute below turns off parallel runs for every test class in
 * the assembly. The game tests share static state and environment variables.
 */
using Dragons;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    /// <summary>
    /// Values below a billion are written out in full with separators. At each threshold the value
    /// switches to three decimals and a short unit.
    /// </summary>
    [Theory]
    [InlineData(999999936f, "999,999,900")]
    [InlineData(1000000000f, "1.000 B")]
    [InlineData(1000000000000f, "1.000 T")]
    [InlineData(2500000000000000f, "2.500 QD")]
    public void FormatLargeNumberSwitchesUnitAtEachThreshold(float value, string expected)
    {
        Assert.Equal(expected, UIManager.FormatLargeNumber(value, true));
    }

    [Fact]
    public void FormatLargeNumberSpellsOutUnitWhenNotTruncated()
    {
        Assert.Equal("1.000 Billion", UIManager.FormatLargeNumber(1000000000f, false));
    }

    [Fact]
    public void SecurityHashVerifiesItsOwnTextOnly()
    {
        string hash = Security.newhash("PASSCODE_SECRET");
        Assert.True(Security.VerifyHash("PASSCODE_SECRET", "MD5", hash));
        Assert.False(Security.VerifyHash("CONSUME_SECRET", "MD5", hash));
    }
}
