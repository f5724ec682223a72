/*
 * Exercises the serial calls against a drive on DRIVE_PORT that answers each frame with a
 * four-byte header and the frame's data: writeCommand then readCommand, byteAtPort, writeRead, and
 * a port that does not exist.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using utilitytools;
using Xunit;

// Runs against the drive stand-in on DRIVE_PORT (stubs/with-drive); one class, so never in parallel.
public class SerialLineTests
{
    private readonly SerialPortCom com = new SerialPortCom();
    private readonly string port = Environment.GetEnvironmentVariable("DRIVE_PORT");

    private string frameOf(string text)
    {
        return com.buildCommand("01", "52", string.Join(" ", Encoding.ASCII.GetBytes(text).Select(b => b.ToString("X2"))));
    }

    [Fact]
    public void readCommandReturnsTheReplyToWrittenFrame()
    {
        com.writeCommand(frameOf("hello"), port);
        // Gives the drive time to answer before the port is read.
        Thread.Sleep(1000);
        Assert.Equal("hello", com.readCommand(port));
        Assert.Equal("", com.readCommand(port));
    }

    [Fact]
    public void byteAtPortCountsTheWaitingReplyAndClosesThePort()
    {
        com.writeCommand(frameOf("abc"), port);
        Thread.Sleep(1000);
        // Four header bytes plus the three payload bytes of abc.
        Assert.Equal(4 + 3, com.byteAtPort(port));
        Assert.Equal("abc", com.readCommand(port));
    }

    [Fact]
    public void writeReadReturnsTheReply()
    {
        Assert.Equal("T:1 V:2", com.writeRead(frameOf("T:1 V:2"), port));
        // The drive skips bytes until a 03, so a bare 00 gets no reply.
        Assert.Equal("", com.writeRead("00", port));
    }

    [Fact]
    public void writeCommandThrowsOnMissingPort()
    {
        Assert.Throws<UnauthorizedAccessException>(() => com.writeCommand(frameOf("x"), "/dev/no-such-port"));
    }
}
