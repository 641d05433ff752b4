using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.Reporting;

/// <summary>What every report starts with: the workspace it is about, the system it was made for
/// (if named) and when it was made.</summary>
public sealed record PrismReportHeader(string Workspace, string SystemName, DateTimeOffset Created);

/// <summary>An object as a node of the object dependency graph.</summary>
public sealed record ObjectGraphNode(ObjectType Type, FSharpOption<int> Number, string Name);

/// <summary>How one object depends on another.</summary>
public enum ObjectDependencyType
{
    /// <summary>Extends the other object (table, page, report, enum … extension).</summary>
    Extends,
    /// <summary>Customizes the other page.</summary>
    Customizes,
    /// <summary>Implements the other interface, or extends it.</summary>
    Implements,
    /// <summary>Calls a procedure of the other object.</summary>
    Call,
    /// <summary>Relates a field to the other table.</summary>
    TableRelation,
    /// <summary>Refers to the other object or to one of its declarations in any other way.</summary>
    Reference,
}
