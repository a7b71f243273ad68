/*
 * Exercises the immediate dispatching pipeline end to end. Each test builds a root configuration
 * with a recording sender registered for its own destination type, then configures routing,
 * serialization, type embedding or wrapping. It then starts a runtime, dispatches, and checks what
 * the sender recorded. Configure leaves the runtime unstarted, and Start also starts it, so one
 * test can check that dispatching before Start throws. The serializer uses ToString, so bodies are
 * record text such as "Ping { Text = hi }" and can be compared as plain strings.
 */
using System.Text;
using FenneTec.Runtime.AtomicProcessing;
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenneTec.Runtime.Tests;

/// <summary>
/// Dispatches through the public API as a caller does, with the caller's own parts.
/// </summary>
public class DispatchingTests
{
    /// <summary>
    /// Records compare by value, so Assert.Equal against a recorded destination compares names.
    /// </summary>
    private static readonly Destination A = new("a");
    private static readonly Destination B = new("b");

    [Fact]
    public async Task DispatchedMessageReachesTheSenderOfItsDestination()
    {
        // Assert.Same later checks this exact instance, so the sender must receive the caller's
        // context itself.
        var atomicContext = new AtomicContext();
        var (dispatcher, sender) = await Start(c => c.RouteMessages(_ => A));

        await dispatcher.Dispatch(new Ping("hi"), new Dictionary<string, string>(), atomicContext);

        var call = Assert.Single(sender.Calls);
        Assert.Equal(A, call.Destination);
        Assert.Same(atomicContext, call.AtomicContext);
        var operation = Assert.Single(call.Operations);
        Assert.Equal("Ping { Text = hi }", Encoding.UTF8.GetString(operation.Message.Body.Span));
        // No embedding is configured here, so "FenneTec.Type" comes from the default embedding and
        // holds the short type name.
        Assert.Equal("Ping", operation.Headers["FenneTec.Type"]);
    }

    [Fact]
    public async Task SeveralMessagesGetTheHeadersAndAreSentPerDestination()
    {
        var headers = new Dictionary<string, string> { ["Tenant"] = "t1" };
        var (dispatcher, sender) = await Start(c => c.RouteMessagesOfType<Ping>(_ => A).RouteMessagesOfType<Pong>(_ => B));

        // Three messages go to two destinations. Two sender calls are expected: A with both Pings
        // in dispatch order and B with the Pong. Sends are grouped per destination, not per
        // message.
        await dispatcher.Dispatch(new object[] { new Ping("1"), new Pong("2"), new Ping("3") }, headers);

        Assert.Equal(new[] { A, B }, sender.Calls.Select(c => c.Destination));
        Assert.Equal(new[] { 2, 1 }, sender.Calls.Select(c => c.Operations.Length));
        var received = sender.Calls.SelectMany(c => c.Operations).ToArray();
        Assert.All(received, o => Assert.Equal("t1", o.Headers["Tenant"]));
        Assert.Equal(new[] { "Ping", "Ping", "Pong" }, received.Select(o => o.Headers["FenneTec.Type"]));
        // The caller's dictionary must still hold only its own key, so the type header is added
        // per message without changing the passed headers.
        Assert.Equal(new[] { "Tenant" }, headers.Keys);

        // A route function returning null drops that message: only the Pong reaches B, and no call
        // is made for the Ping.
        var (nullRoute, nullRouteSender) = await Start(c => c.RouteMessagesOfType<Ping>(_ => null!).RouteMessagesOfType<Pong>(_ => B));
        await nullRoute.Dispatch(new object[] { new Ping("1"), new Pong("2") });
        Assert.Equal(B, Assert.Single(nullRouteSender.Calls).Destination);
    }

    [Fact]
    public async Task RouteMessagesOfTypeRoutesOnlyThatExactType()
    {
        var (dispatcher, sender) = await Start(c => c.RouteMessagesOfType<Ping>(_ => A));

        // DerivedPing inherits from Ping, but RouteMessagesOfType matches the exact type, so a
        // lone derived message leads to no sender call.
        await dispatcher.Dispatch(new DerivedPing("d"));
        Assert.Empty(sender.Calls);

        await dispatcher.Dispatch(new object[] { new DerivedPing("d"), new Ping("p") });
        // In a mixed batch only the exact Ping is routed, checked through the MessageType of the
        // serialized message.
        Assert.Equal(typeof(Ping), Assert.Single(Assert.Single(sender.Calls).Operations).Message.MessageType);
    }

    [Fact]
    public async Task RouteMessagesFromAssemblyRoutesTheTypesDefinedThere()
    {
        var (dispatcher, sender) = await Start(c => c.RouteMessagesFromAssembly(typeof(Ping).Assembly, _ => A));

        // String is not defined in the test assembly, so only the Ping is routed.
        await dispatcher.Dispatch(new object[] { "text", new Ping("p") });

        Assert.Equal(typeof(Ping), Assert.Single(Assert.Single(sender.Calls).Operations).Message.MessageType);
    }

    [Fact]
    public async Task RouteMessagesRoutesEveryMessageToOneDestination()
    {
        var (dispatcher, sender) = await Start(c => c.RouteMessages(_ => A));

        await dispatcher.Dispatch(new object[] { "text", new Ping("p") });

        Assert.Equal(2, Assert.Single(sender.Calls).Operations.Length);
    }

    [Fact]
    public async Task FirstRegisteredStrategyThatReturnsARouteWins()
    {
        // Strategies are tried in registration order. The first returns RoutingOperation.None and
        // the second returns A, so the catch-all route to B is never used.
        var (dispatcher, sender) = await Start(c => c
            .UseRoutingStrategy(new FixedRoute(null))
            .UseRoutingStrategy(new FixedRoute(A))
            .RouteMessages(_ => B));

        await dispatcher.Dispatch(new Ping("p"));

        Assert.Equal(A, Assert.Single(sender.Calls).Destination);
    }

    [Fact]
    public async Task TypeEmbeddingCanBeReplacedOrSwitchedOff()
    {
        // Two separate runtimes compare a custom embedder, which writes only a "Kind" header, with
        // no embedding, which leaves the headers empty.
        var (custom, customSender) = await Start(c => c.RouteMessages(_ => A).EmbedMessageTypesWith(new KindHeader()));
        var (none, noneSender) = await Start(c => c.RouteMessages(_ => A).DontEmbedMessageTypes());

        await custom.Dispatch(new Ping("p"));
        await none.Dispatch(new Ping("p"));

        var customHeaders = Assert.Single(Assert.Single(customSender.Calls).Operations).Headers;
        Assert.Equal(new[] { "Kind" }, customHeaders.Keys);
        Assert.Equal("Ping", customHeaders["Kind"]);
        Assert.Empty(Assert.Single(Assert.Single(noneSender.Calls).Operations).Headers);
    }

    [Fact]
    public async Task SenderGetsWhatTheWrapperReturned()
    {
        // Envelope replaces both body and headers, so the sender sees bracketed text and only the
        // "Envelope" key, without the type header.
        var (dispatcher, sender) = await Start(c => c.RouteMessages(_ => A).WrapEnvelopesWith(new Envelope()));

        await dispatcher.Dispatch(new Ping("p"));

        var operation = Assert.Single(Assert.Single(sender.Calls).Operations);
        Assert.Equal("[Ping { Text = p }]", Encoding.UTF8.GetString(operation.Message.Body.Span));
        Assert.Equal(new[] { "Envelope" }, operation.Headers.Keys);
    }

    [Fact]
    public async Task DispatchingNeedsAStartedRuntime()
    {
        var (runtime, configuration, sender) = Configure(c => c.RouteMessages(_ => A));

        // A dispatcher can be obtained before Start, but dispatching through it throws until the
        // runtime has started.
        await Assert.ThrowsAsync<InvalidOperationException>(() => runtime.GetDispatcher(configuration).Dispatch(new Ping("early")));

        await runtime.Start();
        await runtime.GetDispatcher(configuration).Dispatch(new Ping("p"));
        await runtime.Stop();

        // Only the dispatch after Start is recorded; the early failed one leaves no call.
        Assert.Single(sender.Calls);
    }

    [Fact]
    public async Task SenderIsResolvedOncePerDestination()
    {
        var (dispatcher, sender) = await Start(c => c.RouteMessages(_ => A));

        await dispatcher.Dispatch(new Ping("1"));
        await dispatcher.Dispatch(new Ping("2"));

        // The sender is transient and counts each resolution. Two dispatches to one destination
        // with one resolution show the sender is reused for that destination.
        Assert.Equal(1, sender.Resolved);
        Assert.Equal(2, sender.Calls.Count);
    }

    [Fact]
    public async Task NullFromTheSerializerGivesAnEmptyBody()
    {
        var (dispatcher, sender) = await Start(c => c.RouteMessages(_ => A).SerializeMessagesWith(new NullSerializer()));

        await dispatcher.Dispatch(new Ping("p"));

        // A null serialization result must give an empty body, not a failure.
        Assert.True(Assert.Single(Assert.Single(sender.Calls).Operations).Message.Body.IsEmpty);
    }

    private static (HandlerRuntime Runtime, ImmediateDispatchingPipelineConfiguration Configuration, RecordingSender Sender) Configure(
        Func<ImmediateDispatchingPipelineConfiguration, ImmediateDispatchingPipelineConfiguration> configure)
    {
        var root = new ConfigurationRoot();
        var sender = new RecordingSender();
        // A transient factory that always returns the same instance, so one object records every
        // call while Resolved counts how often the container asks for it.
        root.ServiceCollection.AddTransient<ISendMessagesTo<Destination>>(_ =>
        {
            sender.Resolved++;
            return sender;
        });
        // The ToString serializer is set before the test's own configure call, so a test can still
        // replace it, as NullSerializer does.
        var configuration = configure(new ImmediateDispatchingPipelineConfiguration("dispatch", root)
            .SerializeMessagesWith(new ToStringSerializer()));
        return (new HandlerRuntime(root), configuration, sender);
    }

    private static async Task<(IDispatchMessages Dispatcher, RecordingSender Sender)> Start(
        Func<ImmediateDispatchingPipelineConfiguration, ImmediateDispatchingPipelineConfiguration> configure)
    {
        var (runtime, configuration, sender) = Configure(configure);
        await runtime.Start();
        return (runtime.GetDispatcher(configuration), sender);
    }

    public record Destination(string Name) : IDestination;

    public record Ping(string Text);

    public record DerivedPing(string Text) : Ping(Text);

    public record Pong(string Text);

    private class RecordingSender : ISendMessagesTo<Destination>
    {
        public int Resolved { get; set; }

        /// <summary>
        /// ToArray captures the operations at call time so later assertions can count and index
        /// them.
        /// </summary>
        public List<(IDestination Destination, RoutingOperation[] Operations, AtomicContext AtomicContext)> Calls { get; } = new();

        public Task SendAsync(IDestination destination, IEnumerable<RoutingOperation> routingOperations, AtomicContext AtomicContext)
        {
            Calls.Add((destination, routingOperations.ToArray(), AtomicContext));
            return Task.CompletedTask;
        }
    }

    private class ToStringSerializer : ISerializeMessages
    {
        public string? Serialize(object message) => message.ToString();
    }

    private class NullSerializer : ISerializeMessages
    {
        public string? Serialize(object message) => null;
    }

    private class FixedRoute(IDestination? destination) : IRoutingStrategy
    {
        /// <summary>
        /// Returning RoutingOperation.None means no route, so the next registered strategy is
        /// asked.
        /// </summary>
        public RoutingOperation DetermineRoute(SerializedMessage message, IDictionary<string, string> headers)
            => destination is null ? RoutingOperation.None : new RoutingOperation { Destination = destination, Message = message, Headers = headers };
    }

    private class KindHeader : IEmbedMessageTypes
    {
        /// <summary>
        /// Uses the message's runtime type, so a DerivedPing would yield "DerivedPing", not "Ping".
        /// </summary>
        public void EmbedType(DispatchOperation operation) => operation.Headers["Kind"] = operation.Message.GetType().Name;
    }

    private class Envelope : IWrapEnvelopes
    {
        /// <summary>
        /// Builds a new operation instead of changing the given one. The body is decoded, bracketed
        /// and encoded again as UTF-8.
        /// </summary>
        public WrappingOperation Wrap(WrappingOperation toWrap) => new()
        {
            Body = Encoding.UTF8.GetBytes($"[{Encoding.UTF8.GetString(toWrap.Body.Span)}]"),
            Headers = new Dictionary<string, string> { ["Envelope"] = "1" },
        };
    }
}
