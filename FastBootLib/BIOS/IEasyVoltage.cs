using System;
using System.Collections.Generic;

namespace FastBootLib.BIOS
{
    /// <summary>
    /// Voltage interface. Devices are addressed by their position in the list from GetCurrentValue,
    /// and that same index is used when setting values.
    /// </summary>
    interface IEasyVoltage
    {
        /// <summary>Determines whether the specific EasyVoltage eletric setting interface supported</summary>
		/// <value>If the electric interface supported returns true otherwise false</value>
        bool Supported { get; }

        /// <summary>Determines whether the specific display language name to bring with output on EasyVoltage eletric setting interface </summary>
		/// <value>If the display lanaguage supported returns true otherwise false</value>
        bool LanguagePackSupported { get; }

        /// <summary>Determines the number of devices.</summary>
		/// <value>Returns the value of total devices</value>
        uint DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyVoltageDeviceDescription pVal);
        void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions);
        void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newVal);
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);

        /// <summary>Retrieves the display name of a caption for output </summary>
        /// <param name="stringTokenId">The string token id of the caption</param>
        /// <param name="pVal">Receives the display name</param>
        void GetTitle(UInt64 stringTokenId, out String pVal);
    }
}
