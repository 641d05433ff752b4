using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Graph
{
    /// <summary>Watches the code graph services it makes: each status change of one of them is a
    /// ServiceChanged event carrying the service's id.</summary>
    public interface ICodeGraphServiceSupervisor
    {
        event FSharpHandler<CodeGraphServiceSupervisorEvent> ServiceChanged;
    }

    /// <summary>Makes adaptive services over the procedural and the full-detail service factories
    /// and raises ServiceChanged for their status changes.</summary>
    public sealed class CodeGraphServiceSupervisor : ICodeGraphServiceSupervisor
    {
        readonly FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProceduralDetailService;
        readonly FSharpFunc<CodeGraphServiceId, ICodeGraphService> createFullDetailService;
        readonly FSharpEvent<CodeGraphServiceSupervisorEvent> serviceChanged = new FSharpEvent<CodeGraphServiceSupervisorEvent>();

        public CodeGraphServiceSupervisor(FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProceduralDetailService, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createFullDetailService)
        {
            this.createProceduralDetailService = createProceduralDetailService;
            this.createFullDetailService = createFullDetailService;
        }

        public event FSharpHandler<CodeGraphServiceSupervisorEvent> ServiceChanged
        {
            add => serviceChanged.Publish.AddHandler(value);
            remove => serviceChanged.Publish.RemoveHandler(value);
        }

        /// <summary>A new adaptive service with a new id, watched by this supervisor.</summary>
        public ICodeGraphService NewService()
        {
            CodeGraphServiceId id = CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid());
            ICodeGraphService service = AdaptiveGraphService.New(id, createProceduralDetailService, createFullDetailService);
            service.StatusChanged += (sender, e) => serviceChanged.Trigger(new CodeGraphServiceSupervisorEvent(id, e));
            return service;
        }
    }
}
