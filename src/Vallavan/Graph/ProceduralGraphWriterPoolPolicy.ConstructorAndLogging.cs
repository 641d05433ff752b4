using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Graph.Procedural2;

namespace Vallavan.Graph
{
    public sealed partial class ProceduralGraphWriterPoolPolicy
    {
        public ProceduralGraphWriterPoolPolicy(FSharpOption<ILogger> logger, FSharpOption<CodeGraphCounter> counter, ProceduralModelBuilder builder)
        {
            this.logger = logger;
            this.counter = counter;
            this.builder = builder;
        }

        /// <summary>A writer holds no state between nodes, so every returned writer is kept.</summary>
        bool Microsoft.Extensions.ObjectPool.IPooledObjectPolicy<ICodeGraphWriter>.Return(ICodeGraphWriter obj) => true;

        /// <summary>Runs the logging step when there is a logger.</summary>
        internal void log(FSharpFunc<ILogger, Unit> write)
        {
            if (logger != null)
            {
                write.Invoke(logger.Value);
            }
        }
    }
}
