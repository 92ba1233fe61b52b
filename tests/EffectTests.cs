using System.Linq;
using TorneMex.Interfaces;
using Xunit;

namespace TorneMex.Tests;

public class EffectTests : Driver
{
    [Fact]
    public void A_device_carries_the_effects_of_its_type_that_are_installed()
    {
        // The sequences are compared in order, so the order in which effects are attached is
        // checked too; Line In carries none.
        Assert.Equal(new[] { "Eq", "Fft", "SonicFocus", "ToneControl", "MaxxAudio", "SRS" }, Device("Speakers").APOs.Select(a => a.Name));
        Assert.Equal(new[] { "SonicFocus" }, Device("Headphones").APOs.Select(a => a.Name));
        Assert.Equal(new[] { "Andrea" }, Device("Microphone").APOs.Select(a => a.Name));
        Assert.Empty(Device("Line In").APOs);
    }

    [Fact]
    public void SRS_content_switch_sets_the_tone_control_and_levels_follow_the_content()
    {
        ZALNORIADevice speakers = Device("Speakers");
        IDTAPOSRS srs = Effect<IDTAPOSRS>(speakers);
        IDTAPOToneControl toneControl = Effect<IDTAPOToneControl>(speakers);

        srs.SRSMovie = true;
        srs.SRSBassLevel = 40;
        Assert.True(srs.SRSMovie);
        Assert.False(srs.SRSMusic);
        // Choosing an SRS content mode also selects the matching tone-control mode on the same
        // device.
        Assert.True(toneControl.TCMovie);
        Assert.Equal(40, srs.SRSBassLevel);

        srs.SRSVoice = true;
        Assert.True(srs.SRSVoice);
        Assert.True(toneControl.TCVoice);
        // Bass level is kept per content mode: voice reads 0 though movie was set to 40.
        Assert.Equal(0, srs.SRSBassLevel);

        // Enabling SRS puts the tone control into bypass.
        srs.SRSEnable = true;
        Assert.True(srs.SRSEnable);
        Assert.True(toneControl.TCBypass);
    }

    [Fact]
    public void SRS_restore_takes_back_the_levels_stored_when_it_first_opened()
    {
        IDTAPOSRS srs = Effect<IDTAPOSRS>(Device("Speakers"));
        // Building the effect has already stored NETGUISRS as 1 under an empty key, before any
        // setting is touched.
        Assert.Equal(1u, Stored("", "NETGUISRS"));
        srs.SRSMusic = true;
        srs.SRSFocusLevel = 70;

        srs.RestoreSRS();
        Assert.False(srs.SRSMusic);
        srs.SRSMusic = true;

        // Restore switched music off and dropped its focus level from 70 back to 0.
        Assert.Equal(0, srs.SRSFocusLevel);
    }

    [Fact]
    public void SRS_original_snapshot_keeps_each_profile_and_restore_puts_each_back()
    {
        ZALNORIADevice speakers = Device("Speakers");
        IDTAPOSRS srs = Effect<IDTAPOSRS>(speakers);
        var control = new _SRSCtrl();
        // Bass of speaker music, voice and movie and of headphone music: content, tech, headphone
        // set, set number in the key, level.
        var slots = new (uint Content, SRStechT Tech, uint Headphone, uint Set, uint Level)[]
        {
            (1, SRStechT.e_SRS_WOWHD, 0, 1, 10),
            (4, SRStechT.e_SRS_TSHD, 0, 1, 20),
            (2, SRStechT.e_SRS_TSHD, 0, 1, 20),
            (1, SRStechT.e_SRS_TSHD, 1, 2, 30),
        };
        foreach (var slot in slots)
        {
            control.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, speakers.DeviceHandle, slot.Content, slot.Tech, slot.Headphone, slot.Level);
        }
        // NETGUISRS is cleared before the call so the snapshot is taken from the seeded slots.
        Store("", "NETGUISRS", 0);

        srs.StoreSRSOrignal();
        foreach (var slot in slots)
        {
            // The key is SRS, then content, set, tech number and 0; the headphone music slot has
            // headphone flag 1 and shows as set 2, so it is kept apart from the speaker music
            // slot.
            Assert.Equal(slot.Level, Stored("", $"SRS{slot.Content},{slot.Set},{(uint)slot.Tech},0"));
            // Every slot is overwritten with 90, so the values read after restore can only come
            // from the snapshot.
            control.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, speakers.DeviceHandle, slot.Content, slot.Tech, slot.Headphone, 90);
        }

        srs.RestoreSRSOrignal();
        foreach (var slot in slots)
        {
            control.GetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, speakers.DeviceHandle, slot.Content, slot.Tech, slot.Headphone, out uint level);
            Assert.Equal(slot.Level, level);
        }
    }

    [Fact]
    public void Tone_control_modes_exclude_each_other()
    {
        IDTAPOToneControl toneControl = Effect<IDTAPOToneControl>(Device("Speakers"));
        Assert.True(toneControl.TCBypass);

        toneControl.TCVoice = true;
        toneControl.TCVoice = false;
        // Writing false to the active mode leaves it set, and bypass and music stay off.
        Assert.True(toneControl.TCVoice);
        Assert.False(toneControl.TCBypass);
        Assert.False(toneControl.TCMusic);

        toneControl.RestoreToneControl();
        Assert.True(toneControl.TCBypass);
        Assert.False(toneControl.TCVoice);
    }

    [Fact]
    public void EQ_presets_rewrite_the_band_gains()
    {
        IDTAPOEq eq = Effect<IDTAPOEq>(Device("Speakers"));
        Assert.Equal(10, eq.Bands.Count);
        Assert.Equal(1000f, eq.Bands[5].BandFreqHz);
        Assert.Equal("IDS_EQ_PRESET_ROCK", eq.PresetNamesLocalizedID[1]);
        bool reread = false;
        // The handler records whether band 0 announces a BandGainDb change, showing a preset
        // refreshes the band objects.
        eq.Bands[0].PropertyChanged += (s, e) => reread |= e.PropertyName == "BandGainDb";

        eq.Bands[9].BandGainDb = 6;
        Assert.Equal(6f, eq.Bands[9].BandGainDb);

        // Preset 1, named by the rock ID, sets band 0 to 5 dB.
        eq.SelectedIndex = 1;
        Assert.Equal(1, eq.SelectedIndex);
        Assert.Equal(5f, eq.Bands[0].BandGainDb);
        Assert.True(reread);

        // An index past the presets is ignored and preset 1 stays selected.
        eq.SelectedIndex = 99;
        Assert.Equal(1, eq.SelectedIndex);

        // Restore goes back to preset 0 with every band at 0 dB.
        eq.RestoreToneControl();
        Assert.Equal(0, eq.SelectedIndex);
        Assert.All(eq.Bands, band => Assert.Equal(0f, band.BandGainDb));
    }

    [Fact]
    public void Andrea_beams_exclude_each_other_and_restore_puts_back_the_defaults()
    {
        IDTAPOAndrea andrea = Effect<IDTAPOAndrea>(Device("Microphone"));
        Assert.True(andrea.AndreaNC);
        Assert.False(andrea.AndreaBF);

        // Turning beamforming on selects LBF; switching to ABF and clearing LBF leaves ABF as the
        // beam mode with BF still on.
        andrea.AndreaBF = true;
        Assert.True(andrea.AndreaLBF);
        andrea.AndreaABF = true;
        andrea.AndreaLBF = false;
        Assert.True(andrea.AndreaABF);
        Assert.False(andrea.AndreaLBF);
        Assert.True(andrea.AndreaBF);

        andrea.AndreaAEC = true;
        andrea.AndreaNC = false;
        andrea.AndreaDisable = true;
        Assert.True(andrea.AndreaAEC);
        Assert.False(andrea.AndreaNC);
        Assert.True(andrea.AndreaDisable);

        // Turning beamforming off clears ABF as well.
        andrea.AndreaBF = false;
        Assert.False(andrea.AndreaABF);

        // Restore brings back the starting state: noise cancelling on, echo cancelling,
        // beamforming and disable off.
        andrea.RestoreAndrea();
        Assert.True(andrea.AndreaNC);
        Assert.False(andrea.AndreaAEC);
        Assert.False(andrea.AndreaBF);
        Assert.False(andrea.AndreaDisable);
    }

    [Fact]
    public void SonicFocus_reset_takes_back_what_save_kept()
    {
        IDTAPOSonicFocus sonicFocus = Effect<IDTAPOSonicFocus>(Device("Speakers"));
        sonicFocus.SFMovie = true;
        sonicFocus.SFContrast = 8;
        // SFSave keeps movie mode and contrast 8; SFReset later undoes the game mode, power and
        // contrast changes and turns power back on.
        sonicFocus.SFSave();
        sonicFocus.SFGame = true;
        sonicFocus.SFPower = false;
        sonicFocus.SFContrast = 2;

        sonicFocus.SFReset();

        Assert.True(sonicFocus.SFMovie);
        Assert.False(sonicFocus.SFGame);
        Assert.True(sonicFocus.SFPower);
        Assert.Equal(8, sonicFocus.SFContrast);

        // RestoreSonicFocus ignores the save and gives music mode with contrast 5.
        sonicFocus.RestoreSonicFocus();
        Assert.True(sonicFocus.SFMusic);
        Assert.Equal(5, sonicFocus.SFContrast);
    }

    [Fact]
    public void SonicFocus_reset_before_any_save_gives_the_defaults()
    {
        // With no save yet, SFReset falls back to the defaults: AvPower off and music mode on.
        IDTAPOSonicFocus sonicFocus = Effect<IDTAPOSonicFocus>(Device("Headphones"));
        sonicFocus.SFAvPower = true;

        sonicFocus.SFReset();

        Assert.False(sonicFocus.SFAvPower);
        Assert.True(sonicFocus.SFMusic);
    }
}
