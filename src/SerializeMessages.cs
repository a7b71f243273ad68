/*
 * Turns each dispatch operation into a serialization operation. It then passes a new
 * SerializationContext to the next section, carrying over the cancellation token and atomic
 * context.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Responsible for serialization of the message body.
/// </summary>
internal class SerializeMessages : IPipelineSection<DispatchingContext, SerializationContext>
{
    private readonly ISerializeMessages _serializer;

    public SerializeMessages(ISerializeMessages serializer)
    {
        _serializer = serializer;
    }

    public Task Invoke(DispatchingContext context, Func<SerializationContext, Task> next)
    {
        // ToArray fixes the operation objects, because a lazy Select would create new ones on each
        // enumeration and lose the changes WrapEnvelopes makes to them.
        var serializationOperations = context.DispatchOperations.Select(operation =>
        {
            // The serializer's string is UTF-8 encoded, so a result of "{}" becomes a 2-byte body.
            // MessageType comes from the runtime type, and the same headers dictionary is passed
            // on.
            var serializedData = _serializer.Serialize(operation.Message);
            return new SerializationOperation
            {
                Message = new SerializedMessage
                {
                    Body = serializedData is not null ? Encoding.UTF8.GetBytes(serializedData).AsMemory() : null,
                    MessageType = operation.Message.GetType(),
                },
                Headers = operation.Headers,
            };
        }).ToArray();

        var mapToContext = new SerializationContext
        {
            SerializationOperations = serializationOperations,
            CancellationToken = context.CancellationToken,
            AtomicContext = context.AtomicContext,
        };
        return next(mapToContext);
    }
}
