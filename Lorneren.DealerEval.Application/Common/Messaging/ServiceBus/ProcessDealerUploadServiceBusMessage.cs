/*
 * Queue message for an uploaded dealer file: session, uploader's Auth0 ID, file name and blob URI,
 * all read-only. MessageType returns the class name, which the converter uses to pick this type.
 */
using System;

namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus
{
    public class ProcessDealerUploadServiceBusMessage(Guid sessionId, string uploadedByAuth0Id, string fileName, Uri blobUri) : ServiceBusMessage
    {
        public override string MessageType { get => nameof(ProcessDealerUploadServiceBusMessage); }
        public Guid SessionId { get => sessionId; }
        public string UploadedByAuth0Id { get => uploadedByAuth0Id; }
        public string FileName { get => fileName; }
        public Uri BlobUri { get => blobUri; }
    }
}
