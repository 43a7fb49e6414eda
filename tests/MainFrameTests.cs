using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace GARDAREL.Tests
{
    /// <summary>
    /// The check run and the write run, through MainFrame as Main starts it, on the stand-in radio;
    /// then the error paths they rest on, with the test answering in the radio's place.
    /// </summary>
    public class MainFrameTests
    {
        /// <summary>
        /// The version in the reply is taken up to its CRLF, whatever its length.
        /// </summary>
        [Fact]
        public void CheckRunShowsTheRadiosVersionAndEnablesStart()
        {
            RadioLine.OnWindowThread(() =>
            {
                foreach (string version in new[] { RadioLine.Version, "1.02" })
                {
                    using (RadioLine line = new RadioLine(version: version))
                    {
                        MainFrame mainFrame = line.StartProgram(10000);
                        Button start = RadioLine.Field<Button>(mainFrame, "buttonMainFormStart");
                        RadioLine.Pump(() => start.Enabled || line.Messages.Count > 0, 30);

                        Assert.Empty(line.Messages);
                        Assert.True(start.Enabled);
                        Assert.Equal(YCE01Resources.CaptionStart00 + version + "\r" + YCE01Resources.CaptionStart01 + "\r\r" + YCE01Resources.Dialog01_02,
                            RadioLine.Field<Label>(mainFrame, "labelMainFormText").Text);
                    }
                }
            });
        }

        /// <summary>
        /// With the program's own table and with one that splits the image in two areas: each area
        /// gets the image's bytes from its own address on.
        /// </summary>
        [Fact]
        public void WriteRunLeavesTheImageInTheRadio()
        {
            RadioLine.OnWindowThread(() =>
            {
                foreach (string areas in new[] { null, "<DataWriteArea><Data Position=\"E80000\" Size=\"10000\" /><Data Position=\"E90000\" Size=\"160000\" /></DataWriteArea>" })
                {
                    using (RadioLine line = new RadioLine())
                    {
                        writeRun(line, areas);

                        Assert.Equal(new[] { YCE01Resources.Dialog00_01 }, line.Messages);
                        byte[] flash = File.ReadAllBytes(line.FlashImage);
                        foreach (WriteArea area in YCE01Utility.WriteAreaTable)
                        {
                            Assert.Equal(YCE01Utility.GetDataManager().BinaryData.Skip(area.Position - 0xE80000).Take(area.Size), flash.Skip(area.Position).Take(area.Size));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A table that fails to parse is left null; the write run then fails after the erase
        /// instead of reporting the firmware written.
        /// </summary>
        [Fact]
        public void WriteRunWithoutAWriteTableFails()
        {
            RadioLine.OnWindowThread(() =>
            {
                using (RadioLine line = new RadioLine())
                {
                    writeRun(line, "<DataWriteArea><Data Position=\"E80000\" Size=\"0\" /></DataWriteArea>");

                    Assert.Null(YCE01Utility.WriteAreaTable);
                    Assert.Equal(new[] { YCE01Resources.Dialog01_22 }, line.Messages);
                }
            });
        }

        /// <summary>
        /// Starts the program, loads the write table from areas when given, presses Start after the
        /// check run and waits for the run's message.
        /// </summary>
        private static void writeRun(RadioLine line, string areas)
        {
            MainFrame mainFrame = line.StartProgram(10000);
            if (areas != null)
            {
                typeof(YCE01Utility).GetMethod("createWriteAreaTableByStream", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(areas))) });
            }
            Button start = RadioLine.Field<Button>(mainFrame, "buttonMainFormStart");
            RadioLine.Pump(() => start.Enabled, 30);
            start.PerformClick();
            RadioLine.Pump(() => line.Messages.Count > 0, 120);
        }

        [Fact]
        public void ReplyWithAWrongCheckSumFailsTheCommand()
        {
            Func<string, string> radio = command =>
                command.StartsWith("#CFLSL") ? "#CMDOK\r\n" : command.StartsWith("#CVRRQ") ? "#CVRDQ\t" + RadioLine.Version + "\t00\r\n" : null;
            RadioLine.OnWindowThread(() =>
            {
                using (RadioLine line = new RadioLine(radio))
                {
                    MainFrame mainFrame = line.StartProgram(1000);
                    RadioLine.Pump(() => line.Messages.Count > 0, 30);

                    Assert.Equal(new[] { string.Format(YCE01Resources.Dialog00_04, SerialManager.SendCommand.Cvrrq) }, line.Messages);
                    Assert.False(RadioLine.Field<Button>(mainFrame, "buttonMainFormStart").Enabled);
                }
            });
        }

        [Fact]
        public void CommandNeverAnsweredEndsAfterRetryCountTries()
        {
            RadioLine.OnWindowThread(() =>
            {
                using (RadioLine line = new RadioLine(command => null))
                {
                    line.StartProgram(300);
                    RadioLine.Pump(() => line.Messages.Count > 0, 30);

                    Assert.Equal(new[] { string.Format(YCE01Resources.Dialog00_12, SerialManager.SendCommand.FlashSelect) }, line.Messages);
                    Assert.Equal(YCE01Utility.RetryCount, line.Received.Count(c => c.StartsWith("#CFLSL")));
                }
            });
        }
    }
}
