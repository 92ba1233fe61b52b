/*
 * Checks that GUIConfiguration parses a navigation text into key-to-page-type pairs, and that the
 * HP plug-in's own navigation resource names an existing type for every page key its pages use.
 * The second fact reads the plug-in's type names from its metadata with PEReader rather than by
 * reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text;
using RalvoNia;
using Xunit;

namespace TorneMex.Tests;

public class NavigationTests
{
    [Fact]
    public void A_navigation_text_maps_keys_to_page_types()
    {
        // The text mixes CRLF and LF line ends, spaces around the key and '=', a blank line and a
        // line without '='; the checks show spaces are trimmed, that line is skipped, and an
        // unknown or null key gives null.
        GUIConfiguration configuration = GUIConfiguration.FromBytes(Encoding.UTF8.GetBytes(
            "StartupPage=RalvoNia.HP.HPBeatsLayout\r\n Volume = RalvoNia.HP.VolumeRecordPage\n\nno page here\n"));

        Assert.Equal("RalvoNia.HP.HPBeatsLayout", configuration.GetPageTypeName("StartupPage"));
        Assert.Equal("RalvoNia.HP.VolumeRecordPage", configuration.GetPageTypeName("Volume"));
        Assert.Null(configuration.GetPageTypeName("JackPage"));
        Assert.Null(configuration.GetPageTypeName(null));
    }

    /// <summary>
    /// The keys are those that HPEntry, the pages' code and their XAML ask NavigationManager for.
    /// The plug-in's WPF types do not load here, so its types are read from its metadata.
    /// </summary>
    [Fact]
    public void The_plugin_names_a_page_for_every_key_its_pages_ask_for()
    {
        Assembly plugin = Assembly.Load("RalvoNia.HP");
        // The resource comes back as a string and is turned into UTF-8 bytes because FromBytes
        // takes bytes.
        string navigation = new ResourceManager("RalvoNia.HP.Properties.Resources", plugin).GetString("Navigation");
        GUIConfiguration configuration = GUIConfiguration.FromBytes(Encoding.UTF8.GetBytes(navigation));
        using PEReader image = new PEReader(File.OpenRead(plugin.Location));
        MetadataReader metadata = image.GetMetadataReader();
        // Each type definition becomes namespace.name, the form of the full names the
        // configuration returns.
        string[] types = metadata.TypeDefinitions.Select(handle => metadata.GetTypeDefinition(handle))
            .Select(type => metadata.GetString(type.Namespace) + "." + metadata.GetString(type.Name)).ToArray();

        foreach ((string key, string page) in new[]
        {
            ("StartupPage", "HPBeatsLayout"), ("WorkingAreaPage", "WorkingAreaPage"), ("ListeningMiniPage", "ListeningMiniPage"),
            ("Volume", "VolumeRecordPage"), ("Listening_Experience", "ListeningPage"), ("Recording_Experience", "RecordingPage"),
            ("AdvancePage", "AdvancePage"), ("JackPage", "JackPage"), ("DevicePage", "AndreaPage"), ("PreferencePage", "SettingPage"),
        })
        {
            // Each key must map to its page, and that page must be a type defined in the plug-in.
            Assert.Equal("RalvoNia.HP." + page, configuration.GetPageTypeName(key));
            Assert.Contains("RalvoNia.HP." + page, types);
        }
    }
}
