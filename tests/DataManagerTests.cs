using System.Collections.Generic;
using System.Reflection;
using Xunit;
using ID = GARDAREL.DataManager.DataManagerID;

namespace GARDAREL.Tests
{
    public class DataManagerTests
    {
        /// <summary>
        /// DataManager as Main makes it, from the placeholder image: the header and end records
        /// write nothing, and each S2 record lands at its address less 0xE80000.
        /// </summary>
        [Fact]
        public void NewDataManagerHoldsTheFirmwareImage()
        {
            DataManager dataManager = new DataManager();

            Assert.Equal(0x0C3A, dataManager.GetData(ID.HeaderModelCode));
            Assert.Equal(0x0C3A, dataManager.GetData(ID.FooterModelCode));
            Assert.Equal(0x24, dataManager.BinaryData[0xE90040 - 0xE80000]);
            Assert.Equal(0xA0, dataManager.BinaryData[0xFEFFFF - 0xE80000]);
            Assert.Equal(0xFF, dataManager.BinaryData[0xE80080 - 0xE80000]);
            Assert.False(dataManager.Edited);
        }

        /// <summary>
        /// The field forms that GetData and SetData share: a big-endian Int, a Frequency of raw
        /// hex digits (all 0xFF reads as empty) and a String ended by 0xFF; a value of the wrong
        /// type or an undefined ID is refused.
        /// </summary>
        [Fact]
        public void FieldsKeepTheirForms()
        {
            DataManager dataManager = new DataManager();

            dataManager.SetData(ID.HeaderModelCode, 0x1234);
            Assert.Equal(new byte[] { 0x12, 0x34 }, new[] { dataManager.BinaryData[0], dataManager.BinaryData[1] });
            Assert.Equal(0x1234, dataManager.GetData(ID.HeaderModelCode));
            Assert.True(dataManager.Edited);
            Assert.Throws<YCE01Exception>(() => dataManager.SetData(ID.HeaderModelCode, "1234"));
            Assert.Throws<YCE01Exception>(() => dataManager.GetData((ID)99));

            typeof(DataManager).GetField("_MemoryMapTable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dataManager,
                new Dictionary<ID, DataManager.MemoryMapTableData> {
                    { ID.HeaderModelCode, new DataManager.MemoryMapTableData(DataManager.DataManagerConvType.Frequency, 0x10, 4) },
                    { ID.FooterModelCode, new DataManager.MemoryMapTableData(DataManager.DataManagerConvType.String, 0x20, 8) } });
            dataManager.SetData(ID.HeaderModelCode, "15600000");
            Assert.Equal(0x15, dataManager.BinaryData[0x10]);
            Assert.Equal("15600000", dataManager.GetData(ID.HeaderModelCode));
            dataManager.SetData(ID.HeaderModelCode, "");
            Assert.Equal("", dataManager.GetData(ID.HeaderModelCode));
            Assert.Throws<YCE01Exception>(() => dataManager.SetData(ID.HeaderModelCode, "156"));

            dataManager.SetData(ID.FooterModelCode, "CH16");
            Assert.Equal(0xFF, dataManager.BinaryData[0x24]);
            Assert.Equal("CH16", dataManager.GetData(ID.FooterModelCode));
        }
    }
}
