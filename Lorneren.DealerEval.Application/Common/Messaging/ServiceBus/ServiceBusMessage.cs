/*
 * Base queue message whose JSON converter chooses the concrete subclass from the MessageType
 * property; on the base class itself MessageType is null.
 */
using System.Text.Json.Serialization;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Utilities;

namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;

[JsonConverter(typeof(ServiceBusMessageConverter<ServiceBusMessage>))]
public class ServiceBusMessage : IServiceBusMessage
{
    public virtual string? MessageType { get; }
}
