using System.Text;
using RalvoNia;
using Xunit;

namespace TorneMex.Tests;

public class NavigationTests
{
    [Fact]
    public void A_navigation_text_maps_keys_to_page_types()
    {
        GUIConfiguration configuration = GUIConfiguration.FromBytes(Encoding.UTF8.GetBytes(
            "StartupPage=RalvoNia.HP.HPBeatsLayout\r\n Volume = RalvoNia.HP.VolumeRecordPage\n\nno page here\n"));

        Assert.Equal("RalvoNia.HP.HPBeatsLayout", configuration.GetPageTypeName("StartupPage"));
        Assert.Equal("RalvoNia.HP.VolumeRecordPage", configuration.GetPageTypeName("Volume"));
        Assert.Null(configuration.GetPageTypeName("JackPage"));
        Assert.Null(configuration.GetPageTypeName(null));
    }
}
