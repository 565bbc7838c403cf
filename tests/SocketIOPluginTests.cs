/*
 * Runs SocketIOPlugin against a node echo server that each test starts on port 3001 and kills on
 * dispose. Callbacks push what arrives into a blocking queue, and Echo sends an event and waits
 * for the next queued item.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using SocketIOForUnity;
using Xunit;

/// <summary>
/// SocketIOPlugin against the real socket.io echo server of server.js, started for each test.
/// </summary>
public class SocketIOPluginTests : IDisposable {

    const string Host = "http://127.0.0.1:3001";

    readonly SocketIOPlugin _plugin = new SocketIOPlugin();

    /// <summary>
    /// Filled by the plugin's callbacks and drained by Echo, so each test sees items in arrival
    /// order.
    /// </summary>
    readonly BlockingCollection<object> _received = new BlockingCollection<object>();

    /// <summary>
    /// Runs server.js from three directories above the test binaries, with stdout redirected so the
    /// constructor can wait on it.
    /// </summary>
    readonly Process _server = Process.Start(new ProcessStartInfo("node", "server.js 3001") {
        WorkingDirectory = AppContext.BaseDirectory + "../../..",
        RedirectStandardOutput = true
    });

    public SocketIOPluginTests() {
        // The client blocks pool threads while it connects; two are too few beside the test host's.
        ThreadPool.SetMinThreads(8, 8);
        // Blocks until the server prints its first line, so no test connects before the server has
        // started.
        _server.StandardOutput.ReadLine();
    }

    public void Dispose() {
        _server.Kill();
        _plugin.Close();
    }

    /// <summary>
    /// Sends an event and returns the next thing received, failing after ten seconds.
    /// </summary>
    object Echo(string name, params object[] args) {
        _plugin.SendData(name, args);
        // TryTake returns false after ten seconds with nothing queued, which fails the test
        // instead of hanging it.
        Assert.True(_received.TryTake(out var item, TimeSpan.FromSeconds(10)));
        return item;
    }

    [Fact]
    public void ConnectSharesOneSocketAcrossInstances() {
        // Two separate plugin instances must get back the very same object reference from Connect.
        Assert.Same(_plugin.Connect(Host), new SocketIOPlugin().Connect(Host));
    }

    [Fact]
    public void SharedCallbackReceivesEventsEvenWhenSetAfterSubscribing() {
        _plugin.Connect(Host);
        _plugin.HandleReciveWithNameEvent("score");
        // The shared callback joins name and data with a space, so sending score 42 queues "score
        // 42".
        _plugin._reciveSocketEvn = (name, data) => _received.Add(name + " " + data);
        Assert.Equal("score 42", Echo("score", 42));
    }

    [Fact]
    public void ActionReceivesEventsAndNullActionIsIgnored() {
        _plugin.Connect(Host);
        _plugin.HandleReciveWithNameEvent("chat", null);
        _plugin.HandleReciveWithNameEvent("chat", _received.Add);
        Assert.Equal("hi", Echo("chat", "hi"));
    }

    [Fact]
    public void SendDataEmitsTheEventWithItsArguments() {
        _plugin.Connect(Host);
        _plugin.HandleReciveWithNameEvent("pair", _received.Add);
        // Only the first argument reaches the action, so "second" never shows up in the queue.
        Assert.Equal("first", Echo("pair", "first", "second"));
    }

    [Fact]
    public void ConnectAfterCloseOpensAgain() {
        _plugin.Connect(Host);
        _plugin.Close();
        _plugin.Connect(Host);
        _plugin.HandleReciveWithNameEvent("again", _received.Add);
        Assert.Equal("back", Echo("again", "back"));
    }

    [Fact]
    public void NoCallbackOrSubscribingBeforeConnectReceivesNothing() {
        _plugin.HandleReciveWithNameEvent("early", _received.Add);
        _plugin.Connect(Host);
        _plugin.HandleReciveWithNameEvent("late");
        _plugin.HandleReciveWithNameEvent("late", _received.Add);
        _plugin.SendData("early", "early");
        // The next queued item must be "late", which shows the "early" event sent just before
        // produced nothing.
        Assert.Equal("late", Echo("late", "late"));
    }
}
