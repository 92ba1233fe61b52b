using System.Collections.ObjectModel;

namespace TorneMex
{
    /// <summary>
    /// One preset of the effect engine: its name, label count and parameters, as
    /// WavesCustomPresetObj packs them.
    /// </summary>
    public class WavesCustomPreset
    {
        public string strPresetName;
        public byte bLabelsCount;
        public int uParameterCount;
        public ObservableCollection<WavesCustomParameter> ocParameters;
    }
}
