/*
 * Orders two flow steps field by field: node index first, then next-node index, then depth level,
 * then the completion flag, returning the first nonzero result. Each numeric field is reduced to
 * -1, 0 or 1 by subtracting two boolean tests rather than subtracting the values. CompareToObject
 * runs the same chain against the fields of objTemp once the cast obj is non-null, and puts this
 * after a null.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Graph.Server;

namespace CodeGraphServiceAsync;

internal static partial class FlowSearchHelpers
{
    internal static int CompareSteps(Vallavan.Graph.Server.FlowStep @this, Vallavan.Graph.Server.FlowStep obj, Microsoft.FSharp.Core.Unit _arg1)
    {
        int c;
        int thisNode = @this.NodeIndex;
        int otherNode = obj.NodeIndex;
        // The (a > b) - (a < b) form gives -1, 0 or 1 and cannot overflow the way thisNode -
        // otherNode could at extreme values; for example, 3 against 7 gives 0 - 1 = -1.
        c = (thisNode > otherNode ? 1 : 0) - (thisNode < otherNode ? 1 : 0);
        if (c < 0)
        {
            return c;
        }

        if (c > 0)
        {
            return c;
        }

        // Next-node index is reached only when the node indexes are equal.
        int thisNext = @this.NextNodeIndex;
        int otherNext = obj.NextNodeIndex;
        c = (thisNext > otherNext ? 1 : 0) - (thisNext < otherNext ? 1 : 0);
        if (c < 0)
        {
            return c;
        }

        if (c > 0)
        {
            return c;
        }

        int thisDepth = @this.DepthLevel;
        int otherDepth = obj.DepthLevel;
        c = (thisDepth > otherDepth ? 1 : 0) - (thisDepth < otherDepth ? 1 : 0);
        if (c < 0)
        {
            return c;
        }

        if (c > 0)
        {
            return c;
        }

        bool thisCompleted = @this.IsCompleted;
        bool otherCompleted = obj.IsCompleted;
        // As the last tiebreak, a completed step sorts after an otherwise equal incomplete one:
        // true against false gives 1 - 0 = 1.
        return (thisCompleted ? 1 : 0) - (otherCompleted ? 1 : 0);
    }

    internal static int CompareToObject(Vallavan.Graph.Server.FlowStep @this, object obj, Vallavan.Graph.Server.FlowStep objTemp, Microsoft.FSharp.Core.Unit _arg1)
    {
        // Only the null test uses obj; every field compared below is read from objTemp.
        if ((Vallavan.Graph.Server.FlowStep)obj != null)
        {
            int c;
            int thisNode = @this.NodeIndex;
            int otherNode = objTemp.NodeIndex;
            c = (thisNode > otherNode ? 1 : 0) - (thisNode < otherNode ? 1 : 0);
            if (c < 0)
            {
                return c;
            }

            if (c > 0)
            {
                return c;
            }

            int thisNext = @this.NextNodeIndex;
            int otherNext = objTemp.NextNodeIndex;
            c = (thisNext > otherNext ? 1 : 0) - (thisNext < otherNext ? 1 : 0);
            if (c < 0)
            {
                return c;
            }

            if (c > 0)
            {
                return c;
            }

            int thisDepth = @this.DepthLevel;
            int otherDepth = objTemp.DepthLevel;
            c = (thisDepth > otherDepth ? 1 : 0) - (thisDepth < otherDepth ? 1 : 0);
            if (c < 0)
            {
                return c;
            }

            if (c > 0)
            {
                return c;
            }

            bool thisCompleted = @this.IsCompleted;
            bool otherCompleted = objTemp.IsCompleted;
            return (thisCompleted ? 1 : 0) - (otherCompleted ? 1 : 0);
        }

        // A null argument sorts this step after it.
        return 1;
    }
}
