/*
 * Keeps one sender per destination, keyed by destination equality, so InvokeSenders resolves a
 * sender once and reuses it.
 */
using System;
using System.Collections.Concurrent;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Caches senders as per single instance semantic lifestyle.
/// </summary>
internal class SenderCache
{
    private ConcurrentDictionary<IDestination, ISendMessages> _senders = new ConcurrentDictionary<IDestination, ISendMessages>();

    public SenderCache()
    {
    }

    internal ISendMessages GetOrAdd(IDestination destination, Func<IDestination, ISendMessages> factory)
    {
        // Under concurrent calls, ConcurrentDictionary may run the factory more than once, but it
        // keeps only one result.
        return _senders.GetOrAdd(destination, t => factory(destination));
    }
}
