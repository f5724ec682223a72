// Stand-in for the servo drive (a device). It reads command frames
// (03 address count data... func checksum 03, as buildCommand makes them) on standard input and
// answers each on standard output with 03, the address, the payload's length, the function byte
// and the payload, which is the frame's data as they came.
using System;
using System.IO;

class Drive
{
    static void Main()
    {
        Stream input = Console.OpenStandardInput();
        Stream output = Console.OpenStandardOutput();
        int start;
        while ((start = input.ReadByte()) >= 0)
        {
            if (start != 0x03)
                continue;
            byte[] head = new byte[2];
            input.ReadExactly(head);
            // buildCommand writes the count as two decimal digits, so it arrives as BCD.
            int count = (head[1] >> 4) * 10 + (head[1] & 0x0F);
            byte[] rest = new byte[count + 3];
            input.ReadExactly(rest);
            byte[] reply = new byte[count + 4];
            reply[0] = 0x03;
            reply[1] = head[0];
            reply[2] = (byte)count;
            reply[3] = rest[count];
            Array.Copy(rest, 0, reply, 4, count);
            output.Write(reply);
            output.Flush();
        }
    }
}
