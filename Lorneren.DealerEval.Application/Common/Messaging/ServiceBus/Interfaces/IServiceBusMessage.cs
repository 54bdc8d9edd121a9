/*
 * Constraint for every payload sent through IServiceBusService; it exposes a MessageType string.
 */
namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces
{
    public interface IServiceBusMessage
    {
        string MessageType { get; }
    }
}
