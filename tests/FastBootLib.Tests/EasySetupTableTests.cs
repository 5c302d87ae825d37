using System;
using System.Collections.Generic;
using FastBootLib;
using FastBootLib.BIOS;
using Norrano.EasyTune.Common;
using Xunit;

namespace FastBootLib.Tests
{
    public class EasySetupTableTests
    {
        /// <summary>
        /// Builds a save entry for the option that data describes. It carries the option's
        /// ApplicationId and Type with the new value, and IsEditable stays false.
        /// </summary>
        private static SaveTunningConfigData ToSave(TuningConfigData data, uint currentValue)
        {
            return new SaveTunningConfigData { ApplicationId = data.ApplicationId, Type = data.Type, CurrentValue = currentValue };
        }

        [Fact]
        public void FastBootIsWrittenAndReadBack()
        {
            EasySetupTable table = new EasySetupTable();
            TuningConfigData data;
            table.GetFastBoot(out data);
            SaveTunningConfigData save = ToSave(data, 2);

            table.SetFastBoot(ref save);
            table.GetFastBoot(out data);

            Assert.Equal("Fast Boot", data.Title);
            Assert.Equal(2u, data.CurrentValue);
        }

        [Fact]
        public void ACModeIsWrittenAndReadBack()
        {
            EasySetupTable table = new EasySetupTable();
            TuningConfigData data;
            table.GetACMode(out data);
            SaveTunningConfigData save = ToSave(data, 1);

            table.SetACMode(ref save);
            table.GetACMode(out data);

            Assert.Equal("Next Boot After AC Power Loss", data.Title);
            Assert.Equal(1u, data.CurrentValue);
        }

        [Fact]
        public void EnterBIOSIsWrittenAndReadBack()
        {
            EasySetupTable table = new EasySetupTable();
            TuningConfigData data;
            table.GetEnterBIOS(out data);
            SaveTunningConfigData save = ToSave(data, 1);

            table.SetEnterBIOS(ref save);
            table.GetEnterBIOS(out data);

            Assert.Equal("Enter BIOS Setup", data.Title);
            Assert.Equal(1u, data.CurrentValue);
        }

        [Fact]
        public void SetDataWritesWhatGetDataReads()
        {
            EasySetupTable table = new EasySetupTable();
            List<TuningConfigData> read = new List<TuningConfigData>();
            table.GetData(EasySetupControlTypes.FastBoot, ref read);
            // Only the first entry read is written back, with value 1.
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { ToSave(read[0], 1) };

            table.SetData(EasySetupControlTypes.FastBoot, ref save);
            table.GetData(EasySetupControlTypes.FastBoot, ref read);

            // The test reuses read for the second GetData and expects two entries, with the
            // written option at index 1.
            Assert.Equal(2, read.Count);
            Assert.Equal(22, read[1].ApplicationId);
            Assert.Equal(TuningConfigDataType.BOOL, read[1].Type);
            Assert.Equal(1u, read[1].CurrentValue);
        }

        [Fact]
        public void SetterDropsAnEntryOfAnotherOption()
        {
            EasySetupTable table = new EasySetupTable();
            TuningConfigData acMode;
            table.GetACMode(out acMode);
            SaveTunningConfigData save = ToSave(acMode, 1);

            // The AC mode entry goes to the Fast Boot setter. The expected 0 below shows that the
            // entry was not applied to AC mode.
            table.SetFastBoot(ref save);
            table.GetACMode(out acMode);

            Assert.Equal(0u, acMode.CurrentValue);
        }

        [Fact]
        public void UnknownControlTypeThrows()
        {
            EasySetupTable table = new EasySetupTable();
            List<TuningConfigData> read = new List<TuningConfigData>();
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData>();

            // The test expects both GetData and SetData to throw IndexOutOfRangeException for
            // control type 1, not to return quietly.
            Assert.Throws<IndexOutOfRangeException>(() => table.GetData((EasySetupControlTypes)1, ref read));
            Assert.Throws<IndexOutOfRangeException>(() => table.SetData((EasySetupControlTypes)1, ref save));
        }

        /// <summary>
        /// Derives from EasySetupTable to reach its m_easySetupMgr field and RetrieveConfiguration,
        /// which turns a firmware description into TuningConfigData.
        /// </summary>
        private class ConfigurationReader : EasySetupTable
        {
            public TuningConfigData Retrieve(EasySetupDeviceDescription description)
            {
                if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }
                TuningConfigData data = new TuningConfigData();
                RetrieveConfiguration(ref description, ref data);
                return data;
            }

            public TuningConfigData ReadBack(byte applicationId)
            {
                List<EasySetupDeviceDescription> firmware = new List<EasySetupDeviceDescription>();
                m_easySetupMgr.GetCurrentValue(ref firmware);
                return Retrieve(firmware.Find(d => d.Attribute.cApplicationId == applicationId));
            }
        }

        [Fact]
        public void IndexBasedValueReadsBackAsWritten()
        {
            ConfigurationReader table = new ConfigurationReader();
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = 2, CurrentValue = 3 } };

            table.SetData(EasySetupControlTypes.FastBoot, ref save);

            Assert.Equal(3u, table.ReadBack(2).CurrentValue);
        }

        [Fact]
        public void ZeroCurrentValueShowsTheFirmwareDefault()
        {
            // A hand-built description has CurrentValue left at 0, DefaultValue 1 and no value
            // ranges. Retrieve is expected to report 1 as both CurrentValue and ActiveValue, so a
            // zero value shows the firmware default.
            EasySetupDeviceDescription description = new EasySetupDeviceDescription();
            description.Attribute.cApplicationId = 22;
            description.DefaultValue = 1;
            description.ValueRanges = new List<EasyValueRange>();

            TuningConfigData data = new ConfigurationReader().Retrieve(description);

            Assert.Equal(1u, data.CurrentValue);
            Assert.Equal(1u, data.ActiveValue);
        }
    }
}
