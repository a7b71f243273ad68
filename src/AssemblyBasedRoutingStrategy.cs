/*
 * Routes a message to the one configured destination when its type is defined in the configured
 * assembly, and returns RoutingOperation.None for any other message.
 */
using System.Collections.Generic;
using System.Reflection;

namespace FenneTec.Runtime.AtomicProcessing;

internal class AssemblyBasedRoutingStrategy : IRoutingStrategy
{
    private Assembly _assembly;
    private IDestination _destination;

    public AssemblyBasedRoutingStrategy(Assembly assembly, IDestination destination)
    {
        _assembly = assembly;
        _destination = destination;
    }

    public RoutingOperation DetermineRoute(SerializedMessage message, IDictionary<string, string> headers)
    {
        // MessageType is the message's runtime type, so a subclass defined in another assembly
        // doesn't match, even if its base type is defined here.
        if(message.MessageType.Assembly == _assembly)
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
