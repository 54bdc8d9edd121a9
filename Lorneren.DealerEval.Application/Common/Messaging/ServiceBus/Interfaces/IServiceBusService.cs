/*
 * Abstraction for putting messages on a named queue or topic, either right away or for enqueueing
 * at a given DateTimeOffset; payload types must implement IServiceBusMessage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces
{
    public interface IServiceBusService
    {
        Task SendMessageAsync<T>(string queueOrTopicName, T content, CancellationToken cancellationToken) where T : IServiceBusMessage;

        Task ScheduleMessageAsync<T>(string queueOrTopicName, T content, DateTimeOffset scheduledEnqueueTime, CancellationToken cancellationToken) where T : IServiceBusMessage;
    }
}
