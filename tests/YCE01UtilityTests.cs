using System.Collections.Generic;
using Xunit;
using Command = GARDAREL.SerialManager.SendCommand;
using Reply = GARDAREL.SerialManager.ReceiveResult;

namespace GARDAREL.Tests
{
    public class YCE01UtilityTests
    {
        /// <summary>
        /// As MainFrame waits on each command: the radio's success reply ends the wait as success,
        /// an error reply as failure, and a reply that decides nothing leaves it waiting.
        /// </summary>
        [Fact]
        public void ReplyTableEndsEachWaitedCommand()
        {
            Dictionary<Command, Reply> success = new Dictionary<Command, Reply> {
                { Command.FlashSelect, Reply.CmdOK }, { Command.Cvrrq, Reply.CmdStatusOK },
                { Command.CommandNr, Reply.CmdOK }, { Command.FlashID, Reply.CmdOK },
                { Command.CommandMd, Reply.CmdStatusOK }, { Command.Sync, Reply.CmdOK },
                { Command.FlashErase, Reply.CmdOK }, { Command.CheckBlank, Reply.CmdOK },
                { Command.CheckStatus, Reply.CmdStatusOK }, { Command.WriteMemory, Reply.CmdStatusOK },
                { Command.CommandMdr, Reply.CmdNd } };
            foreach (KeyValuePair<Command, Reply> pair in success)
            {
                SerialResultChecker checker = YCE01Utility.SerialResultTable[pair.Key];
                Assert.True(checker.Check(pair.Value), pair.Key.ToString());
                Assert.False(checker.Check(Reply.CmdCheckSum), pair.Key.ToString());
                Assert.Null(checker.Check(Reply.AnswerOK));
            }
            // A read succeeds through ReadReceived, not through this table.
            Assert.False(YCE01Utility.SerialResultTable[Command.ReadMemory].Check(Reply.DataError));
            Assert.Null(YCE01Utility.SerialResultTable[Command.ReadMemory].Check(Reply.CmdOK));
        }

        [Fact]
        public void WriteAreaTableHoldsTheRadiosArea()
        {
            YCE01Utility.CreateWriteAreaTable();

            WriteArea area = Assert.Single(YCE01Utility.WriteAreaTable);
            Assert.Equal(0xE80000, area.Position);
            Assert.Equal(0x170000, area.Size);
        }
    }
}
