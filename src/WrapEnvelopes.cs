/*
 * Passes each serialized body and its headers through the configured IWrapEnvelopes and writes the
 * result back onto the operation. It then continues with the same context.
 */
using System;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Responsible for injection of envelopes.
/// </summary>
internal class WrapEnvelopes : PipelineSection<SerializationContext>
{
    private readonly IWrapEnvelopes _wrapper;

    public WrapEnvelopes(IWrapEnvelopes wrapper)
    {
        _wrapper = wrapper;
    }

    public override Task Invoke(SerializationContext context, Func<Task> next)
    {
        foreach (var message in context.SerializationOperations)
        {
            var toWrap = new WrappingOperation
            {
                Body = message.Message.Body,
                Headers = message.Headers,
            };
            var wrapped = _wrapper.Wrap(toWrap);
            // The wrapper's result replaces both the body and the headers. The default NoWrapping
            // returns its input, which leaves them unchanged.
            message.Message.Body = wrapped.Body;
            message.Headers = wrapped.Headers;
        }

        return next();
    }
}
