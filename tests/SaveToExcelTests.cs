/*
 * Checks that saveToExcel writes a workbook into a folder named from the returned tag, and that
 * passing that tag back adds cells to the same workbook.
 */
using System.IO;
using utilitytools;
using Xunit;

public class SaveToExcelTests
{
    [Fact]
    public void saveToExcelStartsDatedWorkbookThenAddsToIt()
    {
        SerialPortCom com = new SerialPortCom();
        string path = Directory.CreateTempSubdirectory().FullName;
        string tag = com.saveToExcel(path, "", "A1", "42", true, 2, 3, new[] { "x", "y" });
        string file = path + "/ServoMotor" + tag + "/ServoMotor A1 42.xlsx";
        // Row 1 holds the Test Type header, and x and y run down column 2 from row 3.
        Assert.Equal(new[] { "ServoMotor A1 42", "Test Type\t", "\t", "\tx", "\ty" }, File.ReadAllLines(file));

        Assert.Equal(tag, com.saveToExcel(path, tag, "A1", "42", false, 3, 2, new[] { "p", "q" }));
        Assert.Equal(new[] { "ServoMotor A1 42", "Test Type\t\t\t", "\t\tp\tq", "\tx\t\t", "\ty\t\t" }, File.ReadAllLines(file));
        Directory.Delete(path, true);
    }
}
