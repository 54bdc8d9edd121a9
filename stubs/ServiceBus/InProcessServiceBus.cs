// Stand-in for Azure Service Bus (IServiceBusService over a ServiceBusSender), which can't be reached here: an in-process
// queue per queue name holding each message as the JSON Service Bus would carry. The server's ServiceBusMessageConsumer
// (the stand-in for the missing worker) reads it. Scheduled messages are queued once their time has come.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading.Channels;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;

namespace Lorneren.DealerEval.Web.Corporate.Services;

public class InProcessServiceBus : IServiceBusService
{
    private readonly ConcurrentDictionary<string, Channel<string>> _queues = new();

    public Task SendMessageAsync<T>(string queueOrTopicName, T content, CancellationToken cancellationToken) where T : IServiceBusMessage =>
        Queue(queueOrTopicName).Writer.WriteAsync(JsonSerializer.Serialize(content), cancellationToken).AsTask();

    public Task ScheduleMessageAsync<T>(string queueOrTopicName, T content, DateTimeOffset scheduledEnqueueTime, CancellationToken cancellationToken)
        where T : IServiceBusMessage
    {
        var body = JsonSerializer.Serialize(content);
        var delay = scheduledEnqueueTime - DateTimeOffset.UtcNow;
        _ = Task.Delay(delay > TimeSpan.Zero ? delay : TimeSpan.Zero).ContinueWith(_ => Queue(queueOrTopicName).Writer.TryWrite(body));
        return Task.CompletedTask;
    }

    /// <summary>The message bodies (JSON) of a queue, in the order they were sent.</summary>
    public IAsyncEnumerable<string> ReceiveMessagesAsync(string queueName, CancellationToken cancellationToken) =>
        Queue(queueName).Reader.ReadAllAsync(cancellationToken);

    private Channel<string> Queue(string name) => _queues.GetOrAdd(name, _ => Channel.CreateUnbounded<string>());
}
