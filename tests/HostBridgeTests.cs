/*
 * Drives the host bridge two ways. Out of process, Harness.Play runs the start, and the test
 * checks the "host:" lines it prints and the PlayerPrefs.json it leaves behind. In process,
 * environment variables and PlayerPrefs are set directly, and the console is captured to show that
 * no call reaches a host. The in-process test changes process-wide state, so it restores it in a
 * finally block.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The host bridge: HostPluginInterface between the scenes and the host app.
public class HostBridgeTests
{
    [Fact]
    public void RunsFromTheHostAreMarkedAndTheirCallsReachTheHostUnchanged()
    {
        // Kept so that PlayerPrefs.json in this data path can be read once the run has quit.
        var d = Harness.NewDataPath();
        string piyr = Harness.Play(d, "wait 5; click \"Icon 3\"; click Play; click Skip; click \"Arrow Right\"; wait 0.3; click \"Arrow Right\"; wait 0.3;"
            + " click UseCatalogueNo; click \"Categories Button\"; click \"Category 0\"; click 10234567; click \"Item Button\"; wait 0.5; click Home");
        Assert.Contains("\"LaunchedFromNative\":\"strue\"", File.ReadAllText(Path.Combine(d.FullName, "PlayerPrefs.json")));
        Assert.Contains("host: logStats link piyr {\"navigation_event\": \"tap\"", piyr);
        Assert.Contains("host: logStats piyr>start {\"piyr_type\" : \"without_catalogue\", \"piyr_event\"", piyr);
        Assert.Contains("host: logStats piyr>product {\"piyr_model_event\" : \"model_chosen\",  \"product\" : \"10234567\"}", piyr);
        Assert.Contains("host: showProductOverlay 10234567", piyr);
        Assert.Contains("host: quitPlugin", piyr);

        // A second run on its own fresh data path, started in the WIYR scene through HOST_SCENE;
        // Home there also ends in quitPlugin, after pluginLoadCompleted.
        string wiyr = Harness.Play("click Home", "HOST_SCENE=WIYR");
        Assert.Contains("host: pluginLoadCompleted", wiyr);
        Assert.Contains("host: quitPlugin", wiyr);
    }

    // In-process: out of the start's reach are a missing host object and a run marked "false" (only stored PlayerPrefs do that).
    [Fact]
    public void WithoutTheHostGettersAnswerNegativeNumbersAndAStandaloneRunStaysLocal()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        try
        {
            // With HOST_CONTEXT set to "false" the host object is absent, and each getter answers
            // its own negative number.
            Environment.SetEnvironmentVariable("HOST_CONTEXT", "false");
            var absent = new GameObject().AddComponent<HostPluginInterface>();
            Assert.Equal("-1", absent.GetScene());
            Assert.Equal(new[] { "-2", "-4", "-5" }, new[] { absent.GetDataVersion(), absent.GetCDN(), absent.GetServiceDomain() });

            Environment.SetEnvironmentVariable("HOST_CONTEXT", null);
            Environment.SetEnvironmentVariable("HOST_CDN", "cdn.host");
            var host = new GameObject().AddComponent<HostPluginInterface>();
            Assert.Equal("v1 cdn.host", host.GetDataVersion() + " " + host.GetCDN());

            // A stored "false" marks the run standalone, and the locale is then read back from
            // PlayerPrefs.
            PlayerPrefs.SetString("LaunchedFromNative", "false");
            PlayerPrefs.SetString("Locale", "ar_AE");
            Assert.Equal("ar_AE", host.GetLocale());
            // Output is captured only from here, so what the getters printed above is not part of
            // the final check.
            Console.SetOut(output);
            host.PluginLoadCompleted();
            foreach (Type home in new[] { typeof(PIYRController), typeof(WIYRController) })
            {
                // Another scene is loaded first, and a frame is stepped after each load, so the
                // asserted active scene is the one Home switched to rather than one already
                // active.
                SceneManager.LoadScene("x");
                Player.Frame(0);
                GameObject go = new GameObject();
                go.SetActive(false);
                home.GetMethod("Home").Invoke(go.AddComponent(home), null);
                Player.Frame(0);
                Assert.Equal("NorvanixTestScene", SceneManager.GetActiveScene().name);
            }
        }
        finally
        {
            Console.SetOut(console);
            // Cleared so that later tests in this process see no host context; parallelization is
            // off for the assembly, so no other test runs in between.
            Environment.SetEnvironmentVariable("HOST_CONTEXT", null);
            Environment.SetEnvironmentVariable("HOST_CDN", null);
        }
        Assert.DoesNotContain("host:", output.ToString());
    }
}
