using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// The codec's power options (those ICODECCtrls names), kept in storage for the driver's
    /// service, which applies them to the codec.
    /// </summary>
    public class ZALNORIAPwrManager
    {
        private IStorageCtrl _StorageCtrl = null;

        internal ZALNORIAPwrManager(IStorageCtrl StorageCtrl)
        {
            _StorageCtrl = StorageCtrl;
        }

        /// <summary>
        /// Power saving on, a power-down latency of 10 seconds, and the external amplifier powered
        /// down with the codec.
        /// </summary>
        public void RestorePwrManager()
        {
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "PowerSaveEnable", 1);
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "PowerDownLatency", 10);
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "ExternalAmpPowerDownEnable", 1);
        }
    }
}
