/*
 * Frames hex-text commands for a serial device, sends them and extracts a payload from the reply,
 * then parses that payload into numbers and writes values into an Excel workbook. buildCommand
 * wraps address, data length, data and function code with a XOR checksum from checkSum, and
 * writeCommand or writeRead turns that space-separated hex text into bytes and sends it. Each port
 * method opens its own SerialPort and closes it before returning, so no port state is kept between
 * calls. Read splits a reply string into five numbers. saveToExcel either creates a dated folder
 * and workbook or updates an existing one.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.IO;
using System.IO.Ports;
using System.Globalization;

namespace utilitytools
{
    public class SerialPortCom
    {
        public string buildCommand(string address, string func, string data)
        {
            string cmd1, cmd2;
            // cmd1 is the span the checksum covers. The length is the count of space-separated
            // tokens in the trimmed data, written as two decimal digits, so data "01 02 0A" gives
            // "03".
            cmd1 = address + " " + (data.Trim().Split(' ').Length).ToString("00") + " " + data + " " + func;
            // Example: address "01", func "05", data "0A" gives cmd1 "01 01 0A 05" and checksum
            // 01^01^0A^05 = 0F, so the frame is "03 01 01 0A 05 0f 03".
            cmd2 = "03 " + address + " " + (data.Trim().Split(' ').Length).ToString("00") + " " + data + " " + func + " " + checkSum(cmd1.Trim()) + " 03";
            return cmd2;
        }
        public string checkSum(string inputString)
        {
            //convert '0x..' to byte 
            byte result = 0;
            // Every token must be hex text in the range 00 to FF; any other token makes
            // Convert.ToByte throw.
            byte[] array = inputString.Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray();
            for (int j = 0; j < array.Length; j++)
            {
                result = (byte)(result ^ array[j]);
            }
            // The checksum is returned as two lowercase hex digits.
            return string.Format("{0:x2}", result);
        }
        public string readCommand(string portName)
        {
            SerialPort serialPort = new SerialPort(portName);
            if (!serialPort.IsOpen)
                serialPort.Open();
            int nbytes = serialPort.BytesToRead;
            // The buffer holds at least three bytes so buffer[2] can be read even when nothing has
            // arrived; in that case the length is 0 and an empty string is returned.
            byte[] buffer = new byte[Math.Max(nbytes + 1, 3)];
            serialPort.Read(buffer, 0, nbytes);
            // Byte 2 of the reply is taken as the payload length and the payload starts at byte 4,
            // so the reply must hold at least 4 + buffer[2] bytes or the copy throws.
            byte[] data = new byte[buffer[2]];
            for (int i = 4; i < 4 + buffer[2]; i++)
                data[i - 4] = buffer[i];
            serialPort.Close();
            return System.Text.Encoding.Default.GetString(data);
        }
        public void writeCommand(string command, string portName)
        {
            SerialPort serialPort = new SerialPort(portName);
            try
            {
                if (!serialPort.IsOpen)
                    serialPort.Open();
                byte[] array = command.Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray();
                serialPort.Write(array, 0, array.Length);
            }
            catch (Exception e) { throw e; }
            finally { serialPort.Close(); }
        }
        public string writeRead(string command, string portName)
        {
            SerialPort serialPort = new SerialPort(portName);
            try
            {
                if (!serialPort.IsOpen)
                    serialPort.Open();
                byte[] array = command.Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray();
                serialPort.Write(array, 0, array.Length);
            }
            catch (Exception e) { serialPort.Close(); throw e; }
            // Waits three seconds so the device's reply is already buffered when BytesToRead is
            // sampled; the parsing below is the same as in readCommand.
            System.Threading.Thread.Sleep(3000);
            int nbytes = serialPort.BytesToRead;
            byte[] buffer = new byte[Math.Max(nbytes + 1, 3)];
            serialPort.Read(buffer, 0, nbytes);
            byte[] data = new byte[buffer[2]];
            int index = 4;
            for (; index < 4 + buffer[2]; index++)
                data[index - 4] = buffer[index];
            serialPort.Close();
            var myString = System.Text.Encoding.Default.GetString(data);
            return myString;
        }
        public int byteAtPort(string PortName)
        {
            SerialPort serialPort = new SerialPort(PortName);
            if (serialPort.IsOpen)
                serialPort.Close();
            // A fresh SerialPort starts closed, so the count is taken right after opening this
            // port.
            serialPort.Open();
            int nbytes = serialPort.BytesToRead;
            serialPort.Close();
            return nbytes;
        }
        public byte[] convertToByteArray(string command )
        {
            byte[] array = command.Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray();
            return array;
        }
        /// <summary>
        /// Expects five markers in the order T, V, I, D, S, each followed by one separator and then
        /// a value. Example: "T:25 V:12.5" puts T at 0, so s[0]=2, and V at 5, so e[0]=3, which
        /// parses "25". The string must start its markers with T; more than five markers overrun
        /// the arrays.
        /// </summary>
        public double[] Read(string str)
        {
            double[] result = new double[5];
            int[] s = new int[5];
            int[] e = new int[5];
            int n = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str.Substring(i, 1).Equals("T")) { s[n] = i + 2; n++; }
                else if (str.Substring(i,1).Equals("V")) 
                { 
                    s[n] = i + 2; e[n-1] = i - 2; n++; 
                }
                else if (str.Substring(i, 1).Equals("I")) 
                { 
                    s[n] = i + 2; e[n-1] = i - 2; n++; 
                }
                else if (str.Substring(i, 1).Equals("D"))
                { 
                    s[n] = i + 2; e[n-1] = i - 2; n++; 
                }
                else if (str.Substring(i, 1).Equals("S"))
                { 
                    s[n] = i + 2; e[n-1] = i - 2; n++; 
                }
                else if (i == str.Length - 1)
                { 
                    // When the last character is not a marker, it ends the final value.
                    e[n-1] = i; n++; 
                }
            }
            result[0] = Math.Abs(double.Parse(str.Substring(s[0], e[0] - s[0] + 1), CultureInfo.InvariantCulture));
            result[1] = Math.Abs(double.Parse(str.Substring(s[1], e[1] - s[1] + 1), CultureInfo.InvariantCulture));
            result[2] = Math.Abs(double.Parse(str.Substring(s[2], e[2] - s[2] + 1), CultureInfo.InvariantCulture));
            // The D value keeps its sign; the other four are stored as absolute values.
            result[3] = double.Parse(str.Substring(s[3], e[3] - s[3] + 1), CultureInfo.InvariantCulture);
            result[4] = Math.Abs(double.Parse(str.Substring(s[4], e[4] - s[4] + 1), CultureInfo.InvariantCulture));
            return result;
        }
        public string saveToExcel(string path, string pathRef, string servoType, string partNumber, bool isRow, int _i, int _j, string[] contents)
        {

            Microsoft.Office.Interop.Excel.Workbook xlWorkBook = null;
            Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = null;

            object misValue = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            DateTime thisDay = DateTime.Now;
            // The current time in the current culture's format, with '/' and ':' replaced, is used
            // to name a new folder.
            string today = thisDay.ToString().Replace("/", "_").Replace(":", "-");
            // If no workbook exists under the pathRef folder, a new workbook is built for a new
            // folder named with today's timestamp; column 1 gets the "Test Type" label and a width
            // of 50.
            if (File.Exists(path + "/ServoMotor" + pathRef + "/ServoMotor " + servoType + " " + partNumber + ".xlsx") == false)
            { 
                Directory.CreateDirectory(path + "/ServoMotor" + today);
                xlWorkBook = xlApp.Workbooks.Add(misValue);
                xlWorkSheet = xlWorkBook.Sheets[1];
                xlWorkSheet.Name = "ServoMotor " + servoType + " " + partNumber;
                xlWorkSheet.Cells[1, misValue][1].Value = "Test Type";
                xlWorkSheet.Columns[1, misValue].ColumnWidth = 50;
            }
            else
            {
                xlWorkBook = xlApp.Workbooks.Open(path + "/ServoMotor" + pathRef + "/ServoMotor " + servoType + " " + partNumber + ".xlsx", misValue, misValue, misValue, misValue, misValue,
                     misValue, misValue, misValue, misValue, misValue, misValue, misValue, misValue, misValue);
                xlWorkSheet = xlWorkBook.Worksheets[1];
            }
            // When isRow is true, the first cell index advances from _j while _i stays fixed;
            // otherwise _j stays fixed and the second index advances from _i.
            if (isRow == true)
            {
                for (int i = 0; i < contents.Length; i++)
                    xlWorkSheet.Cells[_j + i, misValue][_i].Value = contents[i];

            }
            else
            {
                for (int i = 0; i < contents.Length; i++)
                    xlWorkSheet.Cells[_j, misValue][_i + i].Value = contents[i];
            }
            // A new workbook is saved into today's folder and that timestamp is returned, so the
            // caller can pass it back as pathRef on later calls. An existing workbook is saved in
            // place and pathRef is returned unchanged.
            if (File.Exists(path + "/ServoMotor" + pathRef + "/ServoMotor " + servoType + " " + partNumber + ".xlsx") == false)
            {
                xlWorkBook.SaveAs(path + "/ServoMotor" + today + "/ServoMotor " + servoType + " " + partNumber + ".xlsx", misValue, misValue, misValue, misValue,
               misValue,
              Excel.XlSaveAsAccessMode.xlNoChange, misValue, misValue, misValue, misValue, misValue);
                xlWorkBook.Close(misValue, misValue, misValue);
                xlApp.Quit();
                return today;
            }
            else
            {
                xlWorkBook.Save();
                xlWorkBook.Close(misValue, misValue, misValue);
                xlApp.Quit();
                return pathRef;
            }

        }

    }
    
}
