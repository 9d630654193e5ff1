/*
 * Runs the account client against a local test server reached through a proxy, so the addresses
 * the client writes are served from this machine. Client points the default proxy at the server's
 * port and adds the client to a fresh scene. Until polls in both real and game time because
 * replies arrive off the game loop. Every test that sets the proxy resets it in finally. The last
 * test only parses XML and reads values by path.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class StudioServerTests
{
    // The client's written addresses reach this machine through the proxy setting, as in a run with http_proxy.
    static EvdatorServer Client(int proxyPort)
    {
        World.Start("SampleInfo");
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + proxyPort);
        EvdatorServer client = new GameObject("EvdatorServer").AddComponent<EvdatorServer>();
        World.Run("wait 0.1");
        return client;
    }

    static void Until(Func<bool> done)
    {
        // Each try sleeps 20 ms of real time and runs 0.04 s of game time, for up to 250 tries
        // (about five seconds). It does not fail on timeout, so the assertions after it do.
        for (int i = 0; i < 250 && !done(); i++) { Thread.Sleep(20); World.Run("wait 0.04"); }
    }

    [Fact]
    public void QueryServerTakesTheAddressesFromThePortalAndLoginReadsTheGatewaysAnswer()
    {
        // Port 0 lets the server take a free port, read back from server.Port.
        StudioServer server = new StudioServer(0);
        try
        {
            EvdatorServer client = Client(server.Port);
            EvdatorServer.Username = "player01";
            EvdatorServer.Password = "secret";
            client.QueryServer();
            Until(() => EvdatorServer.DLString != string.Empty);
            Assert.Equal("http://127.0.0.1:" + server.Port + "/gateway.php", client.GetGatewayURL());
            Assert.Equal("http://127.0.0.1:" + server.Port + "/pvp.php", client.GetPVPURL());
            Assert.Equal("http://127.0.0.1:" + server.Port + "/store.php", client.GetStoreURL());

            // DLString holds the last reply. Clearing it before each request lets the wait tell
            // the new reply apart.
            EvdatorServer.DLString = string.Empty;
            client.Login();
            Until(() => EvdatorServer.DLString != string.Empty);
            // Paths are steps of name and index joined by >, with _text for an element's text.
            XMLNode answer = new XMLParser().Parse(EvdatorServer.DLString);
            Assert.Equal("player01", answer.GetValue("Root>0>Player>0>Username>0>_text"));
            Assert.Equal("1", answer.GetValue("Root>0>Player>0>ID>0>_text"));

            EvdatorServer.DLString = string.Empty;
            client.CheckMobileAccountExistance("mobile7");
            Until(() => World.Log.Any(l => l.StartsWith("Existance :")));
            Assert.Contains("Existance :New", World.Log);

            // Markup in a name is sent as text, and an id shorter than five characters is its own password.
            EvdatorServer.DLString = string.Empty;
            client.StartCoroutine(client.Login("a<b>&c", "p", "Mobile"));
            Until(() => EvdatorServer.DLString != string.Empty);
            Assert.Equal("a<b>&c", new XMLParser().Parse(EvdatorServer.DLString).GetValue("Root>0>Player>0>Username>0>_text"));
            World.Log.Clear();
            client.CheckMobileAccountExistance("m7");
            Until(() => World.Log.Any(l => l.StartsWith("Existance :")));
            Assert.Contains("Existance :New", World.Log);
        }
        finally { server.Stop(); HttpClient.DefaultProxy = new WebProxy(); }
    }

    [Fact]
    public void WithNoStoredAccountTheQueryMakesANewOneAndChecksIt()
    {
        StudioServer server = new StudioServer(0);
        try
        {
            EvdatorServer client = Client(server.Port);
            client.QueryServer();
            Until(() => World.Log.Any(l => l.StartsWith("Existance :")));
            Assert.Contains("Existance :New", World.Log);
            Assert.False(string.IsNullOrEmpty(EvdatorServer.Username));
            // The generated password is the first five characters of the generated name.
            Assert.Equal(EvdatorServer.Username.Substring(0, 5), EvdatorServer.Password);
        }
        finally { server.Stop(); HttpClient.DefaultProxy = new WebProxy(); }
    }

    [Fact]
    public void AnUnreachableServerLogsTheErrorAndFallsToTheAccountCheck()
    {
        // Opening and then closing a listener on port 0 gives a port with nothing listening.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        try
        {
            EvdatorServer client = Client(port);
            EvdatorServer.Username = "player01";
            EvdatorServer.Password = "secret";
            client.QueryServer();
            Until(() => World.Log.Any(l => l.StartsWith("Existance :")));
            // The failure is logged as passed, and the client goes on to the account check.
            Assert.Contains("Pass QueryServer", World.Log);
            Assert.Contains("Existance :", World.Log);
            Assert.DoesNotContain(World.Log, l => l.Contains("Exception"));
        }
        finally { HttpClient.DefaultProxy = new WebProxy(); }
    }

    [Fact]
    public void TheParserMapsEachNameToItsElementsInOrderWithTheirText()
    {
        // The text "tail", after the child elements, becomes the root's _text.
        XMLNode root = new XMLParser().Parse("<Root><Item><Name>a</Name></Item><Item><Name>b</Name><Name>c</Name></Item>tail</Root>");
        Assert.Equal("a", root.GetValue("Root>0>Item>0>Name>0>_text"));
        Assert.Equal("c", root.GetValue("Root>0>Item>1>Name>1>_text"));
        // GetNodeList returns both Item elements under the root.
        Assert.Equal(2, root.GetNodeList("Root>0>Item").Count);
        Assert.Equal("tail", root.GetValue("Root>0>_text"));
    }
}
