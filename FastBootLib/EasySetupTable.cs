/*
 * Connects the BIOS setup options, reached through an EasySetupComWrapper, to the application's
 * TuningConfigData and SaveTunningConfigData records for the fast-boot, AC-mode and enter-BIOS
 * switches. Each public entry point creates the wrapper on first use and throws
 * NotSupportedException when the wrapper reports no support. It then either reads or writes. A
 * read fetches the whole device list from the wrapper, picks the description with the matching
 * application id and converts it with RetrieveConfiguration, which turns raw BIOS values into UI
 * values. A write goes through UpdateSettingData, which fetches the list again, matches each saved
 * record by application id, reverses that conversion and sends all matched values back in one
 * SetCurrentValue call.
 */
using System;
using System.Collections.Generic;
using Norrano.EasyTune.Common;
using FastBootLib.BIOS;

namespace FastBootLib
{
    /// <summary>
    /// Holds one wrapper instance shared by all calls. The virtual and protected members let a
    /// subclass replace the conversion, write and title-lookup steps.
    /// </summary>
    public class EasySetupTable
    {
        #region APPLICATION ID DECLARE
        /// <summary>
        /// Each application id is compared with the cApplicationId byte of a BIOS device
        /// description. These three ids select the boolean switches handled by the public Get/Set
        /// pairs.
        /// </summary>
        private const byte APPID_FASTBOOT = 22;
        private const byte APPID_ACMODE = 23;
        private const byte APPID_ENTER_BIOS = 24;

        /// <summary>
        /// This base-clock id triggers the special index-to-value arithmetic in
        /// RetrieveConfiguration and the matching base-value subtraction in UpdateSettingData.
        /// </summary>
        private const byte APPID_CPU_BCLK = 1;
        private const byte APPID_CPU_RATIO = 2;
        private const byte APPID_CPU_1C = 3;
        private const byte APPID_CPU_2C = 4;
        private const byte APPID_CPU_3C = 5;
        private const byte APPID_CPU_4C = 6;
        private const byte APPID_CPU_5C = 7;
        private const byte APPID_CPU_6C = 8;

        private const byte APPID_DDR_RATIO = 9;
        private const byte APPID_DDR_XMP = 10;
        /// <summary>
        /// For this graphics-ratio id, RetrieveConfiguration widens a unit increment to 50 when the
        /// range meets the thresholds checked there.
        /// </summary>
        private const byte APPID_GFX_RATIO = 11;

        private const byte APPID_GFX_DVID = 15;
        private const byte APPID_VCORE_OVERRIDE = 16;
        private const byte APPID_GFX_OVERRIDE = 17;
        private const byte APPID_VCORE_DVID = 18;

        private const byte APPID_CPU_7C = 28;
        private const byte APPID_CPU_8C = 29;

        private const byte APPID_CPU_9C = 30;
        private const byte APPID_CPU_10C = 31;

        private const byte APPID_CPU_11C = 32;
        private const byte APPID_CPU_12C = 33;

        private const byte APPID_CPU_13C = 34;
        private const byte APPID_CPU_14C = 35;

        private const byte APPID_CPU_15C = 36;
        private const byte APPID_CPU_16C = 37;
        #endregion

        /// <summary>
        /// Every public method creates this on first use. The protected helpers use it without a
        /// null check, so they must run only after one of those methods, or a subclass, has set it.
        /// </summary>
        protected EasySetupComWrapper m_easySetupMgr = null;

        public EasySetupTable()
        {
        }

        public UInt32 SMBusIoPort { get; protected set; }

        /// <summary>
        /// Appends at most one record to the caller's list, and nothing when the BIOS reports no
        /// fast-boot entry. The list must already exist, because items are added to it rather than
        /// replacing it.
        /// </summary>
        public virtual void GetData(EasySetupControlTypes SetupControlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                switch (SetupControlType)
                {
                    case EasySetupControlTypes.FastBoot:
                        RetrieveFastBootData(ref pTunningConfigDatas);
                        break;
                    
                    // Only a value outside the defined enum members reaches this case, since
                    // FastBoot is the only member.
                    default:
                        throw new IndexOutOfRangeException();
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes every record in the list whose application id matches a BIOS device, not only
        /// fast-boot records, because UpdateSettingData matches purely by id.
        /// </summary>
        public virtual void SetData(EasySetupControlTypes SetupControlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                switch (SetupControlType)
                {
                    case EasySetupControlTypes.FastBoot:
                        UpdateSettingData(ref pSaveTunningConfigDatas);
                        break;

                    default:
                        throw new IndexOutOfRangeException();
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The output starts as null and stays null when the BIOS has no fast-boot entry.
        /// Exceptions raised during retrieval are caught here and do not reach the caller, while
        /// the unsupported case still throws before the try block.
        /// </summary>
        public void GetFastBoot(out TuningConfigData pFastBootConfigData)
        {
            pFastBootConfigData = null;

            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveFastBootData(out pFastBootConfigData);
            }
            catch
            {
            }
        }

        public void SetFastBoot(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            // A record with any other application id returns at once, without contacting the BIOS
            // and without an error.
            if (pSaveTunningConfigData.ApplicationId != APPID_FASTBOOT)
            {
                return;
            }

            // The single record is wrapped in a one-element list because UpdateSettingData works
            // on lists and matches entries by id.
            List<SaveTunningConfigData> fastBootConfigDatas = new List<SaveTunningConfigData>();
            fastBootConfigDatas.Add(pSaveTunningConfigData);

            UpdateSettingData(ref fastBootConfigDatas);
        }

        /// <summary>
        /// Follows the same pattern as GetFastBoot for the AC-mode id: the result is null when the
        /// entry is absent, and exceptions from retrieval are caught.
        /// </summary>
        public void GetACMode(out TuningConfigData pACModeConfigData)
        {
            pACModeConfigData = null;

            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveACModeData(out pACModeConfigData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same guard-then-write pattern as SetFastBoot, accepting only AC-mode
        /// records.
        /// </summary>
        public void SetACMode(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            if (pSaveTunningConfigData.ApplicationId != APPID_ACMODE)
            {
                return;
            }

            List<SaveTunningConfigData> acModeConfigDatas = new List<SaveTunningConfigData>();
            acModeConfigDatas.Add(pSaveTunningConfigData);

            UpdateSettingData(ref acModeConfigDatas);
        }

        /// <summary>
        /// Follows the same pattern as GetFastBoot for the enter-BIOS id.
        /// </summary>
        public void GetEnterBIOS(out TuningConfigData pEnterBIOSConfigData)
        {
            pEnterBIOSConfigData = null;

            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveEnterBIOSData(out pEnterBIOSConfigData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same guard-then-write pattern as SetFastBoot, accepting only enter-BIOS
        /// records.
        /// </summary>
        public void SetEnterBIOS(ref SaveTunningConfigData pSaveTunningConfigData)
        {
            if (m_easySetupMgr == null) { m_easySetupMgr = new EasySetupComWrapper(); }

            if (!m_easySetupMgr.Supported)
            {
                throw new NotSupportedException();
            }

            if (pSaveTunningConfigData.ApplicationId != APPID_ENTER_BIOS)
            {
                return;
            }

            List<SaveTunningConfigData> enterBIOSConfigDatas = new List<SaveTunningConfigData>();
            enterBIOSConfigDatas.Add(pSaveTunningConfigData);

            UpdateSettingData(ref enterBIOSConfigDatas);
        }

        /// <summary>
        /// Fills the target with the id, the title and the 33 MHz flag, converts the raw BIOS
        /// current value into the UI value, and appends every value range. The target's ValueRanges
        /// must already be a list, because ranges are added to it.
        /// </summary>
        protected virtual void RetrieveConfiguration(ref EasySetupDeviceDescription deviceDescription, ref TuningConfigData pTunningConfigData)
        {
            UInt64 base_value = 0;
            UInt64 increment_value = 0;
            UInt64 maximum_value = 0;
            UInt64 precision_value = 0;
            UInt64 current_value = 0;
            string title = String.Empty;

            pTunningConfigData.ApplicationId = deviceDescription.Attribute.cApplicationId;

            RetrieveDeviceDescriptionTitle(deviceDescription.Attribute.cApplicationId, out title);

            pTunningConfigData.Title = title;
            pTunningConfigData.IsSpecialIndexBase33MHZ = deviceDescription.Attribute.bSpecialIndexBase33MHZ;

            // A raw current value of 0 is treated as unset, so the description's default is used
            // instead. The default does not get the index offset applied below.
            if (deviceDescription.CurrentValue > 0)
            {
                // Index-based items need at least one value range, because the first range
                // supplies the increment and the base value.
                if (deviceDescription.Attribute.bIndexBaseValue)
                {
                    EasyValueRange valueRange = deviceDescription.ValueRanges[0];

                    // Only the base-clock item with a raw value below 8000 is recomputed. Every
                    // other index-based item keeps its raw index before the option offset is
                    // added.
                    if (pTunningConfigData.ApplicationId == APPID_CPU_BCLK && deviceDescription.CurrentValue < 8000)
                    {
                        // A raw value smaller than one increment is read as an index. For example,
                        // raw 2 with increment 5, base 100 and both auto and normal options gives
                        // special_value 2, so (2 - 2) * 5 + 100 = 100. The offset below then
                        // raises this to 102.
                        if ((deviceDescription.CurrentValue < valueRange.Increment) && deviceDescription.CurrentValue != 0)
                        {
                            UInt64 special_value = 0;
                            if (deviceDescription.Attribute.bAutoOption) { special_value += 1; }
                            if (deviceDescription.Attribute.bNormalOptionExistence) { special_value += 1; }
                            
                            current_value = (deviceDescription.CurrentValue - special_value) * valueRange.Increment + valueRange.BaseValue;
                        }
                        else
                        {
                            // Otherwise the raw value is taken as an offset from the base. For
                            // example, raw 500 with base 100 gives 600 before the option offset.
                            current_value = deviceDescription.CurrentValue + valueRange.BaseValue;
                        }
                    }
                    else
                    {
                        current_value = deviceDescription.CurrentValue;
                    }

                    // Each auto or normal choice that exists shifts the UI value up by one, which
                    // leaves the lowest positions for those choices. A plain item with raw 3 and
                    // both choices becomes 5. UpdateSettingData subtracts the same amounts for UI
                    // values of 2 or more.
                    if (deviceDescription.Attribute.bAutoOption) { current_value += 1; }
                    if (deviceDescription.Attribute.bNormalOptionExistence) { current_value += 1; }
                }
                else
                {
                    current_value = deviceDescription.CurrentValue;
                }
            }
            else
            {
                current_value = deviceDescription.DefaultValue;
            }

            // Convert.ToUInt32 throws OverflowException for values above UInt32.MaxValue, so an
            // oversized BIOS value aborts the conversion partway through.
            pTunningConfigData.CurrentValue = Convert.ToUInt32(current_value);
            pTunningConfigData.DefaultValue = Convert.ToUInt32(deviceDescription.DefaultValue);
            // ActiveValue starts out equal to the converted current value.
            pTunningConfigData.ActiveValue = pTunningConfigData.CurrentValue;
            

            // Ranges are copied in order, so index 0 here is the same range used for the
            // base-clock arithmetic above.
            for (int i = 0; i < deviceDescription.ValueRanges.Count; i++)
            {
                EasyValueRange valueRange = deviceDescription.ValueRanges[i];

                base_value = valueRange.BaseValue;
                increment_value = valueRange.Increment;
                // A precision of 0 is reported as 1.
                precision_value = valueRange.Precision == 0 ? 1 : valueRange.Precision;
                maximum_value = valueRange.MaximumValue;

                // A graphics-ratio range with a base of at least 100, a maximum of at least 1000,
                // and both precision and increment equal to 1 is reported with an increment of 50.
                // Only the reported copy changes; the BIOS description keeps its own increment.
                if ((pTunningConfigData.ApplicationId == APPID_GFX_RATIO && base_value >= 100 &&
                    maximum_value >= 1000 && precision_value == 1 && increment_value == 1))
                {
                    increment_value = 50;
                }

                TuningValueRange t = new TuningValueRange();
                t.BaseValue = Convert.ToUInt32(base_value);
                t.Increment = Convert.ToUInt32(increment_value);
                t.MaximumValue = Convert.ToUInt32(maximum_value);
                t.Precision = Convert.ToUInt32(precision_value);

                pTunningConfigData.ValueRanges.Add(t);
            }
        }

        /// <summary>
        /// Reads the BIOS list fresh so that device indices follow the order the wrapper returns
        /// now. For each device i, it adds one EasyCurrentValue per matching record, so duplicate
        /// ids in the input produce several writes for the same index. Records whose id matches no
        /// device are ignored.
        /// </summary>
        protected virtual void UpdateSettingData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            List<EasySetupDeviceDescription> easyList = new List<EasySetupDeviceDescription>();
            List<EasyCurrentValue> easyCurValues = new List<EasyCurrentValue>();

            UInt64 current_value = 0;

            try
            {
                // Get current easy operation values from BIOS EasyTune session and store to a list
                m_easySetupMgr.GetCurrentValue(ref easyList);

                // Base on user input values to update the list which was store from EasyTune session
                for (int i = 0; i < easyList.Count; i++)
                {
                    EasySetupDeviceDescription desc = easyList[i];
                    // Reset for each device so that a value from the previous device cannot carry
                    // over.
                    current_value = 0;

                    foreach (SaveTunningConfigData Info in pSaveTunningConfigDatas)
                    {
                        if (Info.ApplicationId == desc.Attribute.cApplicationId)
                        {
                            if (desc.Attribute.bIndexBaseValue)
                            {
                                current_value = Info.CurrentValue;

                                // UI indices 0 and 1 are left unshifted, and higher indices are
                                // shifted back past the auto/normal choices. This undoes the
                                // read-side offset.
                                if (current_value >= 2)
                                {
                                    if (desc.Attribute.bAutoOption) { current_value -= 1; }
                                    if (desc.Attribute.bNormalOptionExistence) { current_value -= 1; }
                                }

                                // A base-clock value above 8000 is turned back into an offset from
                                // the first range's base. For example, UI 8102 with both auto and
                                // normal options becomes 8100, then 8100 - 100 = 8000 for a base
                                // of 100.
                                if (Info.ApplicationId == APPID_CPU_BCLK && current_value > 8000)
                                {
                                    current_value -= desc.ValueRanges[0].BaseValue;
                                }
                            }
                            else
                            {
                                current_value = Info.CurrentValue;
                            }

                            // The device index is the item's position in the list just read, and
                            // that index is what the wrapper's SetCurrentValue receives.
                            EasyCurrentValue pCurValue = new EasyCurrentValue();
                            pCurValue.DeviceIndex = (UInt64)(i);
                            pCurValue.CurrentValue = current_value;
                            easyCurValues.Add(pCurValue);
                        }
                    }
                }

                // When no record matched any BIOS device, nothing is sent to the BIOS.
                if (easyCurValues.Count == 0)
                {
                    return;
                }

                // The standard operation of arrange values to BIOS EasyTune session
                m_easySetupMgr.SetCurrentValue(easyCurValues);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up titles by application id. The method is virtual so a subclass can supply titles
        /// another way.
        /// </summary>
        protected virtual void RetrieveDeviceDescriptionTitle(byte applicationId, out string pVal)
        {
            m_easySetupMgr.GetTitle(applicationId, out pVal);
        }

        #region RetrieveSetupData
        /// <summary>
        /// Adds the fast-boot record to the list only when one was found.
        /// </summary>
        private void RetrieveFastBootData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData pFastBootConfigData = null;
            RetrieveFastBootData(out pFastBootConfigData);

            if (pFastBootConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(pFastBootConfigData);
        }

        /// <summary>
        /// Scans the whole BIOS list. If several descriptions carry the fast-boot id, the last one
        /// wins; with none, the result stays null. Each item is copied into a local because a
        /// foreach iteration variable cannot be passed by ref to RetrieveConfiguration.
        /// </summary>
        private void RetrieveFastBootData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;
                List<EasySetupDeviceDescription> easyList = new List<EasySetupDeviceDescription>();

                // Find all support operation values and store in a list from BIOS
                m_easySetupMgr.GetCurrentValue(ref easyList);
                foreach (EasySetupDeviceDescription desc in easyList)
                {
                    EasySetupDeviceDescription description = desc;
                    switch (desc.Attribute.cApplicationId)
                    {
                        case APPID_FASTBOOT:
                            pTunningConfigData = new TuningConfigData();

                            RetrieveConfiguration(ref description, ref pTunningConfigData);
                            // The record is typed as boolean after conversion, and its hint is
                            // built from the title fetched during conversion.
                            pTunningConfigData.Type = TuningConfigDataType.BOOL;
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            break;
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        private void RetrieveACModeData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData pACModeConfigData = null;
            RetrieveACModeData(out pACModeConfigData);

            if (pACModeConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(pACModeConfigData);
        }

        /// <summary>
        /// Runs the same scan as the fast-boot version, selecting the AC-mode id instead.
        /// </summary>
        private void RetrieveACModeData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;
                List<EasySetupDeviceDescription> easyList = new List<EasySetupDeviceDescription>();

                // Find all support operation values and store in a list from BIOS
                m_easySetupMgr.GetCurrentValue(ref easyList);
                foreach (EasySetupDeviceDescription desc in easyList)
                {
                    EasySetupDeviceDescription description = desc;
                    switch (desc.Attribute.cApplicationId)
                    {
                        case APPID_ACMODE:
                            pTunningConfigData = new TuningConfigData();

                            RetrieveConfiguration(ref description, ref pTunningConfigData);
                            pTunningConfigData.Type = TuningConfigDataType.BOOL;
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            break;
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        private void RetrieveEnterBIOSData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData pEnterBIOSConfigData = null;
            RetrieveEnterBIOSData(out pEnterBIOSConfigData);

            if (pEnterBIOSConfigData == null)
            {
                return;
            }

            pTunningConfigDatas.Add(pEnterBIOSConfigData);
        }

        /// <summary>
        /// Runs the same scan as the fast-boot version, selecting the enter-BIOS id instead.
        /// </summary>
        private void RetrieveEnterBIOSData(out TuningConfigData pTunningConfigData)
        {
            try
            {
                pTunningConfigData = null;
                List<EasySetupDeviceDescription> easyList = new List<EasySetupDeviceDescription>();

                // Find all support operation values and store in a list from BIOS
                m_easySetupMgr.GetCurrentValue(ref easyList);
                foreach (EasySetupDeviceDescription desc in easyList)
                {
                    EasySetupDeviceDescription description = desc;
                    switch (desc.Attribute.cApplicationId)
                    {
                        case APPID_ENTER_BIOS:
                            pTunningConfigData = new TuningConfigData();

                            RetrieveConfiguration(ref description, ref pTunningConfigData);
                            pTunningConfigData.Type = TuningConfigDataType.BOOL;
                            pTunningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                            break;
                    }
                }

            }
            catch
            {
                throw;
            }
        }
        #endregion

    }

    /// <summary>
    /// GetData and SetData dispatch on this value. FastBoot is its only member, so any other value
    /// throws IndexOutOfRangeException there.
    /// </summary>
    public enum EasySetupControlTypes
    {
        FastBoot,
    }

    /// <summary>
    /// All has the value 3, which equals XMP1 and XMP2 combined bitwise.
    /// </summary>
    public enum XMPOptions
    {
        None    = 0,
        XMP1    = 1,
        XMP2    = 2,
        All     = 3,
    }

}
