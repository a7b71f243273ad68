using System.Text;
using System.Text.Json;
using FenneTec.Runtime;
using FenneTec.Runtime.AtomicProcessing;
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;

// Dispatches one Note per command-line argument to the console destination.
var root = new ConfigurationRoot();
root.ServiceCollection.AddSingleton<ISendMessagesTo<ConsoleDestination>, ConsoleSender>();

var configuration = new ImmediateDispatchingPipelineConfiguration("example", root)
    .SerializeMessagesWith(new JsonMessageSerializer())
    .RouteMessages(to => new ConsoleDestination("console"));

var runtime = new HandlerRuntime(root);
await runtime.Start();
await runtime.GetDispatcher(configuration).Dispatch(args.Select(text => (object)new Note(text)));
await runtime.Stop();

/// <summary>
/// The message the example dispatches.
/// </summary>
record Note(string Text);

/// <summary>
/// The example's destination: the console.
/// </summary>
record ConsoleDestination(string Name) : IDestination;

/// <summary>
/// The example's serializer, to JSON.
/// </summary>
class JsonMessageSerializer : ISerializeMessages
{
    public string? Serialize(object message) => JsonSerializer.Serialize(message, message.GetType());
}

/// <summary>
/// The example's sender: prints each message sent to the console destination.
/// </summary>
class ConsoleSender : ISendMessagesTo<ConsoleDestination>
{
    public Task SendAsync(IDestination destination, IEnumerable<RoutingOperation> routingOperations, AtomicContext AtomicContext)
    {
        foreach (var operation in routingOperations)
        {
            var headers = string.Join(", ", operation.Headers.Select(h => $"{h.Key}={h.Value}"));
            Console.WriteLine($"{destination} [{headers}] {Encoding.UTF8.GetString(operation.Message.Body.Span)}");
        }

        return Task.CompletedTask;
    }
}
