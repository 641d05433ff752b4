using Serilog;
using Vallavan.Basis;
using Vallavan.Graph.Procedural2;

namespace Vallavan.Graph.Server
{
    public partial class ProceduralGraphClient
    {
        static ProceduralGraphClient() {
            trace = new Trace<ProceduralGraphClient>(PrismActivitySources.activitySource);
        }

        /// <summary>Searches the model; the logger is not used (the searches trace instead).</summary>
        public ProceduralGraphClient(ProceduralModel model, ILogger logger) {
            this.model = model;
        }

        /// <summary>The client holds nothing to release.</summary>
        public void Dispose() {
        }
    }
}
