// Stand-in for the board firmware's setup interface, which a real board serves through COM.
// It holds the firmware's setup table in memory for the life of the instance: the three options
// this program reads and writes, each with its title, default and value range, and one
// index-based option with an Auto choice, as a board reports beside them.
using System;
using System.Collections.Generic;

namespace FastBootLib.BIOS
{
    public class EasySetupComWrapper : IEasySetup
    {
        private readonly List<EasySetupDeviceDescription> m_setupTable = new List<EasySetupDeviceDescription>
        {
            CreateOption(22, 2),    // Fast Boot: Disabled, Enabled, Ultra Fast
            CreateOption(23, 1),    // Next boot after AC power loss: Normal Boot, Fast Boot
            CreateOption(24, 1),    // Enter BIOS setup on the next boot: Disabled, Enabled
            CreateOption(2, 8, true),   // CPU ratio: Auto, then indices
        };

        private static EasySetupDeviceDescription CreateOption(byte applicationId, UInt64 maximumValue, bool autoIndex = false)
        {
            EasySetupDeviceDescription description = new EasySetupDeviceDescription();
            description.Attribute.cApplicationId = applicationId;
            description.Attribute.bIndexBaseValue = autoIndex;
            description.Attribute.bAutoOption = autoIndex;
            description.ValueRanges = new List<EasyValueRange>();
            description.ValueRanges.Add(new EasyValueRange { BaseValue = 0, Increment = 1, MaximumValue = maximumValue, Precision = 1 });
            return description;
        }

        public bool Supported { get { return true; } }

        public bool LanguagePackSupported { get { return false; } }

        public uint DeviceCount { get { return (uint)m_setupTable.Count; } }

        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            pEasySetupDeviceDescription = m_setupTable[(int)ulDeviceIndex];
        }

        public void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            pEasySetupDeviceDescriptions.AddRange(m_setupTable);
        }

        public void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue)
        {
            EasySetupDeviceDescription description = m_setupTable[(int)ulDeviceIndex];
            description.CurrentValue = newValue;
            m_setupTable[(int)ulDeviceIndex] = description;
        }

        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            foreach (EasyCurrentValue value in oEasyCurrentValues)
            {
                SetCurrentValue(value.DeviceIndex, value.CurrentValue);
            }
        }

        public void GetTitle(UInt16 stringTokenId, out String pVal)
        {
            switch (stringTokenId)
            {
                case 22: pVal = "Fast Boot"; break;
                case 23: pVal = "Next Boot After AC Power Loss"; break;
                case 24: pVal = "Enter BIOS Setup"; break;
                default: pVal = String.Empty; break;
            }
        }
    }
}
