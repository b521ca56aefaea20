/*
 * Checks that McpServerSettings.Normalize trims and lower-cases the transport, clamps the HTTP
 * port to 1..65535, trims the access token, and keeps the boolean switches as given.
 */
using Prilerex.Core;

namespace Prilerex.Tests;

public class McpServerSettingsTests
{
    [Fact]
    public void Normalize_mends_transport_port_and_token_and_keeps_the_tool_switches()
    {
        var settings = McpServerSettings.Normalize(new McpServerSettings
        {
            Transport = " HTTP ",
            HttpPort = 70000,
            AccessToken = "  token \n",
            BookLibraryEnabled = false,
            DeleteBookEnabled = true,
            Enabled = false,
        });

        Assert.Equal(("http", 65535, "token"), (settings.Transport, settings.HttpPort, settings.AccessToken));
        Assert.False(settings.BookLibraryEnabled);
        Assert.True(settings.DeleteBookEnabled);
        Assert.False(settings.Enabled);
    }

    [Fact]
    public void Normalize_falls_back_to_stdio_and_the_defaults()
    {
        // A null input normalizes to the defaults; an unknown or null transport becomes stdio,
        // port 0 clamps up to 1, and a null token becomes empty.
        Assert.Equal(new McpServerSettings(), McpServerSettings.Normalize(null));

        var settings = McpServerSettings.Normalize(new McpServerSettings { Transport = "tcp", HttpPort = 0, AccessToken = null! });
        Assert.Equal(("stdio", 1, ""), (settings.Transport, settings.HttpPort, settings.AccessToken));
        Assert.Equal("stdio", McpServerSettings.Normalize(new McpServerSettings { Transport = null! }).Transport);
    }
}
