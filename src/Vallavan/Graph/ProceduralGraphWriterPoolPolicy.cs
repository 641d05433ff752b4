/*
 * Creates writers for an object pool of code graph writers. Each new ProceduralGraphWriter shares
 * the node ids and builder of one ProceduralModelBuilder. When a counter is configured, the writer
 * is wrapped in a CountingCodeGraphWriter, then logged and returned.
 */
#pragma warning disable 1182
namespace Vallavan.Graph
{
    using System;
    using System.Collections.Concurrent;
    using Microsoft.Extensions.ObjectPool;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Serilog;
    using Serilog.Events;
    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.Graph.Procedural2;
    
    [global::System.Serializable()]
    public sealed partial class ProceduralGraphWriterPoolPolicy : IPooledObjectPolicy<ICodeGraphWriter> {
        
        internal FSharpOption<ILogger> logger;
        
        internal FSharpOption<CodeGraphCounter> counter;
        
        internal ProceduralModelBuilder builder;
        
        ICodeGraphWriter IPooledObjectPolicy<ICodeGraphWriter>.Create() {
            var writer = new FSharpRef<ICodeGraphWriter>(
                new ProceduralGraphWriter(
                    this.builder.nodeIds,
                    this.builder));
            // A null FSharpOption is None, and in that case the pool hands out the writer without
            // the counting wrapper.
            if (this.counter != null) {
                CodeGraphCounter counter_1 = this.counter.Value;
                writer.contents = new CountingCodeGraphWriter(writer.contents, counter_1);
            }
            // The logger gets the ref cell after any wrapping, so it refers to the same writer
            // that the caller receives.
            this.log(new global::CodeGraphServiceAsync.PoolPolicyLogging.PolicyCreateLogger(writer));
            return writer.contents;
        }
    }
}
#pragma warning restore 1182
