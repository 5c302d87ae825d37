// Stand-in for the maker's shared tuning library (Norrano.EasyTune.Common), which can't be had:
// only the entries that EasySetupTable and MainWindow use.
using System.Collections.Generic;

namespace Norrano.EasyTune.Common
{
    public enum TuningConfigDataType
    {
        BOOL,
    }

    public class TuningValueRange
    {
        public uint BaseValue { get; set; }
        public uint Increment { get; set; }
        public uint MaximumValue { get; set; }
        public uint Precision { get; set; }
    }

    public class TuningConfigData
    {
        public TuningConfigData()
        {
            ValueRanges = new List<TuningValueRange>();
        }

        public byte ApplicationId { get; set; }
        public string Title { get; set; }
        public string Hint { get; set; }
        public TuningConfigDataType Type { get; set; }
        public uint CurrentValue { get; set; }
        public uint DefaultValue { get; set; }
        public uint ActiveValue { get; set; }
        public bool IsEditable { get; set; }
        public bool IsSpecialIndexBase33MHZ { get; set; }
        public List<TuningValueRange> ValueRanges { get; private set; }
    }

    public class SaveTunningConfigData
    {
        public byte ApplicationId { get; set; }
        public TuningConfigDataType Type { get; set; }
        public uint CurrentValue { get; set; }
        public bool IsEditable { get; set; }
    }

    public class TuningConfigDataConverter
    {
    }
}
