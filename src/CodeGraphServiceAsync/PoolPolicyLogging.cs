/*
 * A curried F# function that takes a Serilog logger and records, at debug level, that the
 * procedural graph writer pool policy created a writer, including the writer's type-name stack. It
 * reads the writer from a shared F# reference cell when it is invoked, not when it is built.
 */
using System;
using System.Diagnostics;
using System.Threading.Channels;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Graph;

namespace CodeGraphServiceAsync;

internal static class PoolPolicyLogging
{
    [Serializable]
    internal sealed class PolicyCreateLogger : FSharpFunc<Serilog.ILogger, Microsoft.FSharp.Core.Unit>
    {
        /// <summary>
        /// The cell is shared with whoever built this closure, so Invoke logs whichever writer the
        /// cell holds at call time.
        /// </summary>
        public FSharpRef<Vallavan.Graph.ICodeGraphWriter> result;

        [DebuggerNonUserCode]
        internal PolicyCreateLogger(FSharpRef<Vallavan.Graph.ICodeGraphWriter> result)
        {
            this.result = result;
        }
        public override Microsoft.FSharp.Core.Unit Invoke(Serilog.ILogger logger)
        {
            // The level is tested first so the type-name stack is only built when debug output is
            // enabled.
            bool flag = logger.IsEnabled(Serilog.Events.LogEventLevel.Debug);
            if (flag)
            {
                logger.Debug<string, string>(
                    "{policy} create: {writerTypeNameStack}",
                    "ProceduralGraphWriterPoolPolicy",
                    Vallavan.Graph.ICodeGraphWriterStackExtensions.TypeNameStack(result.contents)
                );
                // F# represents unit as null, so both branches return null to produce the Unit
                // value.
                return null;
            }
            else
            {
                return null;
            }
        }
    }
}
