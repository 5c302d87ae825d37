using System;
using System.Collections.Generic;

namespace FastBootLib.BIOS
{
    /// <summary>
    /// Read-only interface for sensor readings; it has no setter.
    /// </summary>
    interface IEasyHealth
    {
        /// <summary>Determines whether the specific EasyHealth  interface supported</summary>
        /// <value>If the electric interface supported returns true otherwise false</value>
        bool Supported { get; }

        /// <summary>Determines whether the specific display language name to bring with output on EasyHealth interface </summary>
        /// <value>If the display lanaguage supported returns true otherwise false</value>
        bool LanguagePackSupported { get; }

        /// <summary>Determines the number of devices.</summary>
        /// <value>Returns the value of total devices</value>
        uint DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription);
        void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions);
        /// <summary>
        /// The title here is keyed by a 16-bit application id.
        /// </summary>
        void GetTitle(UInt16 applicationID, out String pVal);
    }
}
