/*
 * Lets the configured IEmbedMessageTypes stamp each dispatch operation in place, then continues
 * with the same context.
 */
using System;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Embeds the message types into the dispatch operations.
/// </summary>
internal class EmbedMessageType : PipelineSection<DispatchingContext>
{
    private readonly IEmbedMessageTypes _embed;

    public EmbedMessageType(IEmbedMessageTypes embed)
    {
        _embed = embed;
    }

    public override Task Invoke(DispatchingContext context, Func<Task> next)
    {
        foreach (var message in context.DispatchOperations)
        {
            _embed.EmbedType(message);
        }

        // The operations were changed in place, so the next section sees the embedded types.
        return next();
    }
}
