/*
 * Covers frame building and byte conversion, checksum input checks, and parsing of a T V I D S
 * reading.
 */
using System;
using System.Globalization;
using utilitytools;
using Xunit;

public class SerialPortComTests
{
    private readonly SerialPortCom com = new SerialPortCom();

    [Fact]
    public void buildCommandFramesDataWithCountAndChecksum()
    {
        string frame = com.buildCommand("01", "52", "0A 0B");
        // The count 02 follows the address, and the function byte 52 and checksum 50 follow the
        // data.
        Assert.Equal("03 01 02 0A 0B 52 50 03", frame);
        Assert.Equal(new byte[] { 0x03, 0x01, 0x02, 0x0A, 0x0B, 0x52, 0x50, 0x03 }, com.convertToByteArray(frame));
    }

    [Fact]
    public void checkSumThrowsOnTokenThatIsNotHex()
    {
        Assert.Throws<FormatException>(() => com.checkSum("01 ZZ"));
    }

    [Fact]
    public void ReadKeepsSignOfDAndMakesOthersAbsolute()
    {
        Assert.Equal(new double[] { 1.5, 2, 3, -4, 5 }, com.Read("T:1.5 V:-2 I:3 D:-4 S:5"));
        // Under a culture whose decimal separator is a comma, 1.5 must still parse as one and a
        // half.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal(new double[] { 1.5, 2, 3, -4, 5 }, com.Read("T:1.5 V:-2 I:3 D:-4 S:5"));
    }
}
