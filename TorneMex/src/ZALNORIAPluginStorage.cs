using System;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// Reads and writes the parameters of one effect plug-in under a device's storage key, the
    /// same place where the device looks up the plug-in's "load" value.
    /// </summary>
    internal class ZALNORIAPluginStorage
    {
        private ISkpiStorageCtrl _SkpiRegCtrl = new _SkpiRegCtrl() as ISkpiStorageCtrl;
        private string _StorageKey = "";
        private string _ProcName;

        internal ZALNORIAPluginStorage(ZALNORIADevice device, string ProcName)
        {
            _ProcName = ProcName;
            IEndpointPropertyCtrl EndpointPropCtrl = device.EpPropertyCtrl as IEndpointPropertyCtrl;
            object Val;
            uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
            if (EndpointPropCtrl.GetPropKey(device.DeviceHandle, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9", out Val) == 0)
            {
                _StorageKey = (string)Val;
            }
        }

        /// <summary>
        /// A parameter that was never written reads as DefaultValue.
        /// </summary>
        internal uint Get(ZALNORIA_eApoType ApoType, string ParamName, uint DefaultValue)
        {
            uint Value;
            if (_SkpiRegCtrl.GetSkpiInteger(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, _StorageKey, ApoType, _ProcName, ParamName, out Value) != 0)
            {
                Value = DefaultValue;
            }
            return Value;
        }

        internal void Set(ZALNORIA_eApoType ApoType, string ParamName, uint Value)
        {
            _SkpiRegCtrl.SetSkpiInteger(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, _StorageKey, ApoType, _ProcName, ParamName, Value);
        }
    }
}
