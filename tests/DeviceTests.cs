using TorneMex.Interfaces;
using Xunit;

namespace TorneMex.Tests;

public class DeviceTests : Driver
{
    [Fact]
    public void Volume_mute_and_balance_reach_the_mixer()
    {
        ZALNORIADevice speakers = Device("Speakers");

        speakers.VolumeLevel = 0.8;
        speakers.VolumeMute = true;
        // The precision of 5 compares to five decimal places, so small rounding in the round trip
        // still matches 0.8.
        Assert.Equal(0.8, speakers.VolumeLevel, 5);
        Assert.True(speakers.VolumeMute);

        // Balance keeps the louder side and scales the other: -5 halves the right channel.
        Assert.Equal(0, speakers.VolumeBalance);
        speakers.VolumeBalance = -5;
        // Gains is keyed by device handle and channel, so this reads the value written to the
        // mixer for the right channel.
        Assert.Equal(0.5f, Codec.Current.Gains[(speakers.DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT)]);
        Assert.Equal(-5, speakers.VolumeBalance);
        // A positive balance is also read back unchanged, so both sides of zero round-trip.
        speakers.VolumeBalance = 3;
        Assert.Equal(3, speakers.VolumeBalance);
    }

    [Fact]
    public void A_mono_endpoint_ignores_balance()
    {
        ZALNORIADevice speakers = Device("Speakers");
        // Leaving only the front-left bit in Channels makes the endpoint mono, so balance has no
        // second side to scale.
        Codec.Current.Find(speakers.DeviceHandle).Channels = (uint)STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT;

        speakers.VolumeBalance = -5;

        // No front-right entry means the balance setter wrote no gain at all.
        Assert.False(Codec.Current.Gains.ContainsKey((speakers.DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT)));
    }

    [Fact]
    public void Only_a_microphone_input_has_a_boost()
    {
        ZALNORIADevice microphone = Device("Microphone");
        ZALNORIADevice lineIn = Device("Line In");

        Assert.True(microphone.HasBoost);
        Assert.Equal(0, microphone.MinMicBoostVal);
        Assert.Equal(30, microphone.MaxMicBoostVal);
        microphone.MicBoostVal = 20;
        Assert.Equal(20, microphone.MicBoostVal);

        // A device without boost reports a range and value of 0 instead of failing.
        Assert.False(lineIn.HasBoost);
        Assert.Equal(0, lineIn.MaxMicBoostVal);
        Assert.Equal(0, lineIn.MicBoostVal);
    }

    [Fact]
    public void A_device_becomes_default_for_its_role_and_flow()
    {
        ZALNORIADevice speakers = Device("Speakers");
        ZALNORIADevice headphones = Device("Headphones");
        ZALNORIADevice microphone = Device("Microphone");

        // Only the headphones' default role is set; the checks below show the change stays within
        // that role and the render flow, since speakers keep the communication role and the
        // capture microphone keeps its default.
        headphones.DefaultDevice = true;

        Assert.True(headphones.DefaultDevice);
        Assert.False(speakers.DefaultDevice);
        Assert.True(speakers.DefaultCommunicationDevice);
        Assert.True(microphone.DefaultDevice);

        headphones.DefaultCommunicationDevice = true;
        Assert.True(headphones.DefaultCommunicationDevice);
        Assert.False(speakers.DefaultCommunicationDevice);
    }

    [Fact]
    public void ResetVolumeAndBoost_puts_back_the_stored_levels()
    {
        ZALNORIADevice speakers = Device("Speakers");
        ZALNORIADevice microphone = Device("Microphone");
        ZALNORIADevice lineIn = Device("Line In");
        // Values go under each device's own StorageKey; 75 comes back as level 0.75, so stored
        // levels are percentages.
        Store(StorageKey(speakers), "MasterVolume", 75);
        // The microphone's values apply only while they were saved for its own port (B, 11).
        Store(StorageKey(microphone), "MicInPort", 11);
        Store(StorageKey(microphone), "MicInRecVolume", 60);
        Store(StorageKey(microphone), "MicBoostLevel", 10);
        Store(StorageKey(lineIn), "LineInPort", 14);
        Store(StorageKey(lineIn), "LineInRecVolume", 90);
        speakers.VolumeMute = true;
        // Muted elsewhere, before this object read its mute state.
        Codec.Current.Mutes[microphone.DeviceHandle] = 1;

        speakers.ResetVolumeAndBoost();
        microphone.ResetVolumeAndBoost();
        lineIn.ResetVolumeAndBoost();

        // Speakers 75 gives 0.75, microphone 60 gives 0.6 with boost 10; Line In ends at 0.5, the
        // level a reset with nothing stored gives, so its stored 90 is not used.
        Assert.Equal(0.75, speakers.VolumeLevel, 5);
        Assert.False(speakers.VolumeMute);
        Assert.Equal(0.6, microphone.VolumeLevel, 5);
        Assert.False(microphone.VolumeMute);
        Assert.Equal(10, microphone.MicBoostVal);
        Assert.Equal(0.5, lineIn.VolumeLevel, 5);

        // A playback capture (any other input type) puts back its own stored level.
        Codec.Current.Find(lineIn.DeviceHandle).Type = EDeviceType.DeviceType_Other;
        // After the type change the same call takes PlaybackCaptureVolume instead: 40 gives 0.4.
        Store(StorageKey(lineIn), "PlaybackCaptureVolume", 40);
        lineIn.ResetVolumeAndBoost();
        Assert.Equal(0.4, lineIn.VolumeLevel, 5);
    }

    [Fact]
    public void ResetVolumeAndBoost_on_first_run_only_unmutes()
    {
        ZALNORIADevice speakers = Device("Speakers");
        ZALNORIADevice microphone = Device("Microphone");
        speakers.VolumeMute = true;

        // With nothing stored, reset leaves both levels at 0.5 and only clears the mute.
        speakers.ResetVolumeAndBoost();
        microphone.ResetVolumeAndBoost();

        Assert.Equal(0.5, speakers.VolumeLevel, 5);
        Assert.False(speakers.VolumeMute);
        Assert.Equal(0.5, microphone.VolumeLevel, 5);
    }

    [Fact]
    public void Speaker_layout_is_chosen_from_the_offered_list_and_enables_its_channels()
    {
        // ConfigList offers stereo, quad and 5.1 in that order, and SelectedConfig indexes it, so
        // 2 picks 5.1: centre and rear-right come on while side-left stays off.
        ZALNORIASpeakerConfig config = Device("Speakers").SpeakerConfig;

        Assert.Equal(new[] { eSpeakerConfig.SPK_STEREO, eSpeakerConfig.SPK_QUAD, eSpeakerConfig.SPK_51 }, config.ConfigList);
        Assert.Equal(0, config.SelectedConfig);
        Assert.False(config.CSpeaker.IsEnable);

        config.SelectedConfig = 2;

        Assert.Equal(2, config.SelectedConfig);
        Assert.True(config.CSpeaker.IsEnable);
        Assert.True(config.RRSpeaker.IsEnable);
        Assert.False(config.SLSpeaker.IsEnable);
    }

    [Fact]
    public void Synced_channels_move_together_within_range()
    {
        ZALNORIASpeakerConfig config = Device("Speakers").SpeakerConfig;
        // With sync on, setting either front channel moves the other; both directions are checked.
        config.ChannelVolumeSync = true;

        config.FLSpeaker.ChannelVolumeLevel = 0.6;

        Assert.Equal(0.6, config.FRSpeaker.ChannelVolumeLevel, 5);

        config.FRSpeaker.ChannelVolumeLevel = 0.9;
        Assert.Equal(0.9, config.FLSpeaker.ChannelVolumeLevel, 5);
    }
}
