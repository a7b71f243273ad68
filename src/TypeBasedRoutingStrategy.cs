/*
 * Routes messages of exactly one type to one destination and returns RoutingOperation.None for all
 * others.
 */
using System;
using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

internal class TypeBasedRoutingStrategy : IRoutingStrategy
{
    private readonly Type _type;
    private readonly IDestination _destination;

    public TypeBasedRoutingStrategy(Type type, IDestination destination)
    {
        _type = type;
        _destination = destination;
    }

    public RoutingOperation DetermineRoute(SerializedMessage message, IDictionary<string, string> headers)
    {
        // This is exact type equality, so a subclass of the configured type doesn't match and gets
        // None.
        if(message.MessageType == _type)
        {
            return new RoutingOperation
            {
                Destination = _destination,
                Message = message,
                Headers = headers,
            };
        }

        return RoutingOperation.None;
    }
}
