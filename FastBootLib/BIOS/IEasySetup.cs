using System;
using System.Collections.Generic;

namespace FastBootLib.BIOS
{
    /// <summary>
    /// Setup interface. The batch SetCurrentValue takes device indices taken from the order of the
    /// list returned by GetCurrentValue.
    /// </summary>
    interface IEasySetup
    {
        /// <summary>Determines whether the specific EasySetup  interface supported</summary>
        /// <value>If the electric interface supported returns true otherwise false</value>
        bool Supported { get; }

        /// <summary>Determines whether the specific display language name to bring with output on EasySetup eletric setting interface </summary>
        /// <value>If the display lanaguage supported returns true otherwise false</value>
        bool LanguagePackSupported { get; }

        /// <summary>Determines the number of devices.</summary>
        /// <value>Returns the value of total devices</value>
        uint DeviceCount { get; }

        void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription);
        void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions);
        void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue);
        void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues);
        /// <summary>
        /// The title key is a 16-bit token, so larger ids cannot be passed.
        /// </summary>
        void GetTitle(UInt16 stringTokenId, out String pVal);
    }
}
