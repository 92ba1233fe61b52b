using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// The driver's advanced options (the outputs and the forced speaker configuration that
    /// IEventManager names), kept in storage for the driver's service, which applies them.
    /// </summary>
    public class ZALNORIAAdvSettings
    {
        private IStorageCtrl _StorageCtrl = null;

        internal ZALNORIAAdvSettings(IStorageCtrl StorageCtrl)
        {
            _StorageCtrl = StorageCtrl;
        }

        /// <summary>
        /// HDMI and S/PDIF outputs on, and no forced speaker configuration.
        /// </summary>
        public void RestoreAdvSettings()
        {
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "HdmiEnable", 1);
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "SpdifEnable", 1);
            _StorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "ForceSpeakerConfiguration", 0);
        }
    }
}
