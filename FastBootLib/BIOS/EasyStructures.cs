/*
 * Firmware option data types: the header, version, value ranges, current values, setup attributes
 * and health device ids. An EasySetupDeviceDescription bundles one option's attribute flags, its
 * current and default values and its ranges. EasyCurrentValue is the write-back form: a device
 * index plus the new value.
 */
using System;
using System.Collections.Generic;

namespace FastBootLib.BIOS
{
    /// <summary>
    /// Feature groups of the firmware interface; only the setup group is used by this library.
    /// </summary>
    enum EasyFunctionFeatures
    {
        /// <summary>
        /// Zero marks an unrecognized feature group; the others number the groups from 1.
        /// </summary>
        Unknown = 0,
        EasyVoltage = 1,
        EasyHealth = 2,
        EasySmartFan = 3,
        EasySetup = 4,
    }

    #region Easy+ Function Header
    /// <summary>
    /// Header fields describing the firmware buffer: signature, length, checksum, revision, and how
    /// many device descriptors follow.
    /// </summary>
    public struct EASY_FUNCTION_HEADER
    {
        public string signature;
        public int bufferLength;
        public int checksum;
        public int revision;
        public uint deviceDescriptorCount;
    }

    public struct EASY_FUNCTION_VERSION
    {
        public int majorVersion;
        public int minorVersion;
    }
    #endregion

    /// <summary>
    /// One numeric range of an option. RetrieveConfiguration replaces a zero Precision with 1. For
    /// an index-based clock option, it maps raw index n to (n - extra choices) * Increment +
    /// BaseValue using the first range.
    /// </summary>
    public struct EasyValueRange
    {
        public UInt64 BaseValue;
        public UInt64 Increment;
        public UInt64 MaximumValue;
        public UInt64 Precision;
    }

    public struct EasyCurrentValue
    {
        /// <summary>
        /// Position of the description in the list returned by GetCurrentValue, not its application
        /// id; UpdateSettingData fills it that way.
        /// </summary>
        public UInt64 DeviceIndex;
        public UInt64 CurrentValue;
    }

    #region Easy+ Setup Device Wrapper
    /// <summary>
    /// On read, each of bAutoOption and bNormalOptionExistence adds one leading choice, so an
    /// index-based UI value is shifted up by one per set flag.
    /// </summary>
    public struct EASY_SETUP_DEVICE_ATTRIBUTE
    {
        public byte cApplicationId;
        public bool bIndexBaseValue;
        public bool bAutoOption;
        public bool bNormalOptionExistence;
        public bool bSpecialIndexBase33MHZ;
    }

    public struct EasySetupDeviceDescription
    {
        public EASY_SETUP_DEVICE_ATTRIBUTE Attribute;
        /// <summary>
        /// Zero is treated as unset on read and DefaultValue is shown instead. Both values must fit
        /// in 32 bits, or the conversion to a tuning entry throws OverflowException.
        /// </summary>
        public UInt64 CurrentValue;
        public UInt64 DefaultValue;
        /// <summary>
        /// The first element is read whenever values are index-based, so such descriptions need at
        /// least one range.
        /// </summary>
        public List<EasyValueRange> ValueRanges;
    }
    #endregion

    public struct EasyVoltageDeviceDescription
    {
    }

    public struct EasyHealthDeviceDescription
    {
    }

    #region Easy+ Health Device Wrapper
    public enum EASY_HEALTH_DEVICE_TYPE
    {
        Voltage = 0,
        Thermal = 1,
        Fan = 2,
        Instruction = 3
    }

    /// <summary>
    /// Health application ids. They are not contiguous: gaps occur at 11–15 and 26–31, and digital
    /// rail readings start at 256. Values must match the firmware and must not be renumbered.
    /// </summary>
    public enum EASY_HEALTH_APPLICATION_ID
    {
        VCORE = 1,
        VSA = 2,
        VCC3 = 3,
        VCC = 4,
        VP12 = 5,
        VBAT = 6,
        VDDR15_CH_AB = 7,
        VDDR15_CH_CD = 8,

        CPU_TIN1 = 9,

        PCH_TIN1 = 10,
        SYSTEM_TEMPERATURE_1 = 16,
        SYSTEM_TEMPERATURE_2 = 17,
        SYSTEM_TEMPERATURE_3 = 18,
        SYSTEM_TEMPERATURE_4 = 19,

        CPU_FAN = 20,

        SYSTEM_FAN_1 = 21,
        SYSTEM_FAN_2 = 22,
        SYSTEM_FAN_3 = 23,
        SYSTEM_FAN_4 = 24,
        SYSTEM_FAN_5 = 25,
        SYSTEM_FAN_6 = 32,
        POWER_FAN_1 = 33,
        POWER_FAN_2 = 34,
        POWER_FAN_3 = 35,
        POWER_FAN_4 = 36,

        DIGITAL_VCORE_VOLT = 256,
        DIGITAL_VSA_VOLT = 257,
        DIGITAL_VDD1_VOLT = 258,
        DIGITAL_VDD2_VOLT = 259,
        DIGITAL_VTT_VOLT = 260,
        DIGITAL_VCORE_IOUT = 261,
        DIGITAL_VSA_IOUT = 262,
        DIGITAL_VDD1_IOUT = 263,
        DIGITAL_VDD2_IOUT = 264,
        DIGITAL_VTT_IOUT = 265,
        DIGITAL_VCORE_PHASE = 266,
        DIGITAL_VSA_PHASE = 267,
        DIGITAL_VDD1_PHASE = 268,
        DIGITAL_VDD2_PHASE = 269,
        DIGITAL_VTT_PHASE = 270,
        DIGITAL_VCORE_TEMPERATURE = 271,
        DIGITAL_VSA_TEMPERATURE = 272,
        DIGITAL_VDD1_TEMPERATURE = 273,
        DIGITAL_VDD2_TEMPERATURE = 274,
        DIGITAL_VTT_TEMPERATURE = 275,
        DIGITAL_VCORE_STATE = 276,
        DIGITAL_VSA_STATE = 277,
        DIGITAL_VDD1_STATE = 278,
        DIGITAL_VDD2_STATE = 279,
        DIGITAL_VTT_STATE = 280
    }
    #endregion
}
