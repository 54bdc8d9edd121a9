/*
 * Queue message naming an upload session and the Auth0 ID of the uploader; MessageType returns
 * this class's name for type lookup on deserialisation.
 */
namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus
{
    public class ProcessDealerImageUploadServiceBusMessage(Guid sessionId, string uploadedByAuth0Id) : ServiceBusMessage
    {
        public override string MessageType { get => nameof(ProcessDealerImageUploadServiceBusMessage); }
        public Guid SessionId { get => sessionId; }
        public string UploadedByAuth0Id { get => uploadedByAuth0Id; }
    }
}
