using System;
using System.Linq;
using TorneMex.Interfaces;
using Xunit;

namespace TorneMex.Tests;

public class PortTests : Driver
{
    [Fact]
    public void Ports_are_grouped_by_the_position_of_their_jacks()
    {
        Assert.Equal(new[] { 10, 11, 12, 13, 14, 15 }, Enumerator.Ports.Select(p => p.ID));
        ZALNORIACommonParts parts = Enumerator.CommonParts;

        Assert.Equal(10, parts.PortA.ID);
        Assert.Equal(EIDTJackPosition.Front, parts.PortA.JackPosition);
        Assert.Equal(EIDTJackType.IntegratedDevice, parts.PortF.JackType);
        // Rear holds 12 to 14 and front 10 and 11; no port is on top.
        Assert.Equal(new[] { 12, 13, 14 }, parts.PortsRear.Select(p => p.ID));
        Assert.Equal(new[] { 10, 11 }, parts.PortsFront.Select(p => p.ID));
        Assert.Empty(parts.PortsTop);
    }

    [Fact]
    public void A_jack_event_from_the_driver_reaches_the_device_on_the_port()
    {
        ZALNORIADevice headphones = Device("Headphones");
        ZALNORIAPort portA = Enumerator.CommonParts.PortA;
        portA.DeviceObj = headphones;
        int jackSenseChanges = 0;
        headphones.JackSenseChanged += (s, e) => jackSenseChanges++;
        Assert.True(portA.JackPresence);
        // The codec's presence is changed first, then the callback with port ID 10 as its fourth
        // argument delivers the event.
        Codec.Current.FindPort(10).Presence = false;

        bool handled = false;
        Enumerator.CallBackMethod(IntPtr.Zero, 0x1788, IntPtr.Zero, (IntPtr)10, ref handled);

        Assert.False(portA.JackPresence);
        Assert.Equal(1, jackSenseChanges);
    }

    [Fact]
    public void Restore_puts_back_the_default_power_and_advanced_options()
    {
        // These values go under a null key, so they are not tied to one device; restore writes the
        // defaults read back below.
        Store(null, "PowerSaveEnable", 0);
        Store(null, "HdmiEnable", 0);
        Store(null, "ForceSpeakerConfiguration", 1);

        Enumerator.PowerMgr.RestorePwrManager();
        Enumerator.AdvSettings.RestoreAdvSettings();

        Assert.Equal(1u, Stored(null, "PowerSaveEnable"));
        Assert.Equal(10u, Stored(null, "PowerDownLatency"));
        Assert.Equal(1u, Stored(null, "ExternalAmpPowerDownEnable"));
        Assert.Equal(1u, Stored(null, "HdmiEnable"));
        Assert.Equal(1u, Stored(null, "SpdifEnable"));
        Assert.Equal(0u, Stored(null, "ForceSpeakerConfiguration"));
    }
}
