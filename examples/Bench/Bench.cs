using System;
using System.Linq;
using System.Text;
using utilitytools;

// Usage: Bench PORT FOLDER READING, such as Bench /dev/ttyUSB0 results "T:25.5 V:24 I:1.2 D:-30 S:1500"
class Bench
{
    static void Main(string[] args)
    {
        SerialPortCom com = new SerialPortCom();
        string data = string.Join(" ", Encoding.ASCII.GetBytes(args[2]).Select(b => b.ToString("X2")));
        double[] values = com.Read(com.writeRead(com.buildCommand("01", "52", data), args[0]));
        string tag = com.saveToExcel(args[1], "", "Bench", "1", true, 2, 2, values.Select(v => v.ToString()).ToArray());
        Console.WriteLine(string.Join(" ", values));
        Console.WriteLine("Workbook folder: ServoMotor" + tag);
    }
}
