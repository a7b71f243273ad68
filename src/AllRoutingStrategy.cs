/*
 * Routes every message, whatever its type, to the one destination it was built with, passing the
 * serialized message and its headers through unchanged.
 */
using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

internal class AllRoutingStrategy : IRoutingStrategy
{
    private IDestination _destination;

    public AllRoutingStrategy(IDestination destination)
    {
        _destination = destination;
    }

    public RoutingOperation DetermineRoute(SerializedMessage message, IDictionary<string, string> headers)
    {
        return new RoutingOperation
        {
            Destination = _destination,
            Message = message,
            Headers = headers,
        };
    }
}
