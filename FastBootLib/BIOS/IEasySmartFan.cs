using System;

namespace FastBootLib.BIOS
{
    /// <summary>
    /// Smart fan devices that share a group number are given the same configuration.
    /// </summary>
    interface IEasySmartFan
    {
        /// <summary>Determines whether the specific EasySmartFan  interface supported</summary>
        /// <value>If the electric interface supported returns true otherwise false</value>
        bool Supported { get; set; }

        /// <summary>Determines the group number for smart fan setting when belongs to same group that will apply the same config setting </summary>
        void GetGroupNumber(out UInt32 pGroupNumber);
    }
}
