namespace Vallavan.Graph.Server
{
    using Vallavan.Basis;

    public sealed partial class GraphServerService {

        /// <summary>
        /// The static state (the trace) is ready once CreationCount reaches 2; the instance checks
        /// read InitializationState, which the constructor sets to 1 last.
        /// </summary>
        static GraphServerService() {
            trace = new Trace<GraphServerService>(PrismActivitySources.activitySource);
            CreationCount = 2;
        }

        internal GraphServerService(CodeGraphServiceId serviceId, GraphServerServiceOptions options) {
            this.serviceId = serviceId;
            this.options = options;
            this.logger = options.Logger;
            this.status = new CodeGraphStatusRelay();
            this.counter = new CodeGraphCounter();
            this.defaultJsonSerializerOptions = GraphServerUtils.defaultJsonSerializerOptions;
            this.InitializationState = 1;
        }
    }
}
