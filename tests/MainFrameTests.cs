using System;
using System.IO;
using System.Linq;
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
        [Fact]
        public void CheckRunShowsTheRadiosVersionAndEnablesStart()
        {
            RadioLine.OnWindowThread(() =>
            {
                using (RadioLine line = new RadioLine())
                {
                    MainFrame mainFrame = line.StartProgram(10000);
                    Button start = RadioLine.Field<Button>(mainFrame, "buttonMainFormStart");
                    RadioLine.Pump(() => start.Enabled || line.Messages.Count > 0, 30);

                    Assert.Empty(line.Messages);
                    Assert.True(start.Enabled);
                    Assert.Equal(YCE01Resources.CaptionStart00 + RadioLine.Version + "\r" + YCE01Resources.CaptionStart01 + "\r\r" + YCE01Resources.Dialog01_02,
                        RadioLine.Field<Label>(mainFrame, "labelMainFormText").Text);
                }
            });
        }

        [Fact]
        public void WriteRunLeavesTheImageInTheRadio()
        {
            RadioLine.OnWindowThread(() =>
            {
                using (RadioLine line = new RadioLine())
                {
                    MainFrame mainFrame = line.StartProgram(10000);
                    Button start = RadioLine.Field<Button>(mainFrame, "buttonMainFormStart");
                    RadioLine.Pump(() => start.Enabled, 30);
                    start.PerformClick();
                    RadioLine.Pump(() => line.Messages.Count > 0, 120);

                    Assert.Equal(new[] { YCE01Resources.Dialog00_01 }, line.Messages);
                    WriteArea area = YCE01Utility.WriteAreaTable.Single();
                    byte[] flash = File.ReadAllBytes(line.FlashImage);
                    Assert.Equal(YCE01Utility.GetDataManager().BinaryData.Take(area.Size), flash.Skip(area.Position).Take(area.Size));
                }
            });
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
