/*
 * Runs the immediate dispatching pipeline. Initialize resolves the configured section types from a
 * service provider and compiles them into one delegate over DispatchingContext. It then stores an
 * entrypoint that turns a DispatchContext into one dispatch operation per message. Invoke forwards
 * each DispatchContext to that entrypoint, so Initialize must run first. Start and Stop do
 * nothing.
 */
using Microsoft.Extensions.Logging;
using FenneTec.Runtime.AtomicProcessing.Pipeline;
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a running immediate dispatching pipeline.
/// </summary>
internal class DispatchingPipeline : IPipeline
{
    public string Name { get; }

    public ImmediateDispatchingPipelineConfiguration Configuration { get; }

    public DispatchingPipeline(string name, ImmediateDispatchingPipelineConfiguration configuration)
    {
        Name = name;
        Configuration = configuration;
    }

    internal Func<DispatchContext, Task>? Entrypoint { get; set; }

    public Task Initialize()
    {
        var services = Configuration.BuildServiceProvider();

        // An entrypoint that is already set is kept, so a second Initialize call doesn't recompile
        // the sections.
        if (Entrypoint is null)
        {
            var instances = new List<IPipelineSection>();

            // Sections are resolved in their configured order, and GetRequiredService throws if a
            // section type isn't registered.
            foreach (var section in Configuration.PipelineSections)
            {
                var instance = (IPipelineSection)services.GetRequiredService(section.Type);
                instances.Add(instance);
            }

            var compiler = new PipelineSectionsCompiler();
            var dispatch = (Func<DispatchingContext, Task>)compiler.CompileSections(instances.ToArray());

            Entrypoint = dispatchContext =>
            {
                // Each message gets its own copy of the caller's headers, so one message's header
                // changes, such as the embedded type name, reach neither the other messages nor
                // the caller's dictionary. For two messages and headers {a:1}, there are two
                // separate {a:1} dictionaries. ToArray fixes the operation objects, so changes
                // that later sections make in place are kept.
                var mapContext = new DispatchingContext
                {
                    DispatchOperations = dispatchContext.Messages.Select(m => new DispatchOperation
                    {
                        Message = m,
                        Headers = new Dictionary<string, string>(dispatchContext.Headers),
                    }).ToArray(),
                    CancellationToken = dispatchContext.CancellationToken,
                    AtomicContext = dispatchContext.AtomicContext,
                };
                return dispatch(mapContext);
            };
        }

        return Task.CompletedTask;
    }

    public Task Invoke(IProcessingContext context)
    {
        // The same InvalidOperationException is thrown when the pipeline isn't initialized and
        // when the context isn't a DispatchContext.
        if(Entrypoint is not null)
        {
            if (context is DispatchContext dispatchContext)
            {
                return Entrypoint(dispatchContext);
            }
        }

        throw new InvalidOperationException("Dispatching pipeline invoked before initialization");
    }

    public Task Start(ILogger logger, CancellationToken cancellation)
    {
        return Task.CompletedTask;
    }

    public Task Stop(ILogger logger)
    {
        return Task.CompletedTask;
    }
}
