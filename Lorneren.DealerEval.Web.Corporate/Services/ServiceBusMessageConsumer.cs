/*
 * Drains one in-process queue until the host's stopping token is cancelled. Each JSON body becomes
 * a ServiceBusMessage, and the switch relies on the deserializer yielding the derived message
 * type. Commands are sent in order, one at a time, so a slow message holds back the ones queued
 * behind it.
 */
using System.Text.Json;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Features.Dealers.Commands;
using Lorneren.DealerEval.Application.Features.Evaluations.Commands;
using Lorneren.DealerEval.Application.Features.UserAccounts.Commands;
using MediatR;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Web.Corporate.Services;

/// <summary>
/// The worker of the upload queue (AzureServiceBus:QueueName): reads each message (a ServiceBusMessage, resolved by its
/// MessageType) and sends its ProcessUploaded… command through MediatR in a scope of its own. A failed message is logged.
/// </summary>
public class ServiceBusMessageConsumer(
    InProcessServiceBus serviceBus,
    IServiceScopeFactory scopeFactory,
    IOptions<AzureServiceBusConfiguration> serviceBusConfig,
    ILogger<ServiceBusMessageConsumer> logger) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await foreach (var body in serviceBus.ReceiveMessagesAsync(serviceBusConfig.Value.QueueName, stoppingToken))
        {
            try
            {
                // A body of "null" or a message of a type with no arm falls to the last arm. It
                // throws, and the catch below logs it, so the message is dropped without stopping
                // the loop.
                IBaseRequest command = JsonSerializer.Deserialize<ServiceBusMessage>(body) switch
                {
                    ProcessDealerUploadServiceBusMessage message => new ProcessUploadedDealers.Command(message),
                    ProcessDealerImageUploadServiceBusMessage message => new ProcessUploadedDealerImages.Command(message),
                    ProcessUserAccountUploadServiceBusMessage message => new ProcessUploadedUserAccounts.Command(message),
                    ProcessEvaluationUploadServiceBusMessage message => new ProcessUploadedEvaluationImages.Command(message),
                    var message => throw new InvalidOperationException($"No command for the message type {message?.MessageType}.")
                };

                // The scope and its services are disposed at the end of each iteration, after Send
                // has completed.
                using var scope = scopeFactory.CreateScope();
                await scope.ServiceProvider.GetRequiredService<ISender>().Send(command, stoppingToken);
            }
            catch (Exception exception) when (!stoppingToken.IsCancellationRequested)
            {
                // The filter lets exceptions raised during shutdown leave ExecuteAsync instead of
                // being logged as message failures; the raw JSON body goes into the log entry.
                logger.LogError(exception, "Processing the queued message {Message} failed", body);
            }
        }
    }
}
