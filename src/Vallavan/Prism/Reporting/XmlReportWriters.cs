using System;
using System.IO;
using System.Xml;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// The plain layout of every report: a PrismReport root (its exportType attribute naming the
/// report) holding one Header element, then the report's own elements. The trailer closes the
/// document and flushes the stream.
/// </summary>
public abstract class PlainXmlReportWriter : XmlReportWriter
{
    protected PlainXmlReportWriter(Stream stream, string? systemName, string exportType) : base(stream, systemName, exportType) { }

    public override void WriteHeader(PrismReportHeader header)
    {
        _writer.WriteStartDocument();
        _writer.WriteStartElement("PrismReport");
        _writer.WriteAttributeString("exportType", _exportType);
        _writer.WriteStartElement("Header");
        _writer.WriteAttributeString("tool", "prism");
        _writer.WriteAttributeString("workspace", header.Workspace);
        if (header.SystemName != null)
            _writer.WriteAttributeString("systemName", header.SystemName);
        _writer.WriteAttributeString("created", header.Created.ToString("o"));
        _writer.WriteEndElement();
        _isHeaderWritten = true;
    }

    public override void WriteTrailer()
    {
        _writer.WriteEndElement();
        _writer.WriteEndDocument();
        _writer.Flush();
        _isTrailerWritten = true;
    }

    /// <summary>An object's element: its kind, number (if it has one) and name.</summary>
    protected void WriteObject(string element, ObjectGraphNode node)
    {
        _writer.WriteStartElement(element);
        _writer.WriteAttributeString("type", node.Type.ToString());
        if (node.Number != null)
            _writer.WriteAttributeString("number", node.Number.Value.ToString());
        _writer.WriteAttributeString("name", node.Name);
        _writer.WriteEndElement();
    }

    /// <summary>The attributes of an object reference: its kind, and its name or number.</summary>
    protected void WriteObjectAttributes(QualifiedObjectReference reference, string prefix)
    {
        _writer.WriteAttributeString(prefix + (prefix == "" ? "type" : "Type"), reference.Object.Type.ToString());
        if (reference.Object.Reference is Reference.IdReference id)
            _writer.WriteAttributeString(prefix + (prefix == "" ? "number" : "Number"), id.Item.ToString());
        else if (reference.Object.Reference is Reference.NameReference n)
            _writer.WriteAttributeString(prefix + (prefix == "" ? "name" : "Name"), string.Join(".", n.Item.Identifiers.Select(i => i.Name)));
    }

    /// <summary>A declaration's kind (its case without "DeclarationReference") and, where it has one, its name and line.</summary>
    protected void WriteDeclarationAttributes(SemanticAnalysis.DeclarationReference declaration, string prefix)
    {
        string Name(string name) => prefix == "" ? name : prefix + char.ToUpperInvariant(name[0]) + name.Substring(1);
        _writer.WriteAttributeString(Name("kind"), declaration.GetType().Name.Replace("DeclarationReference", "") is { Length: > 0 } kind ? kind : "Object");
        Identifier identifier = declaration switch
        {
            SemanticAnalysis.DeclarationReference.ProcedureDeclarationReference p => p.Item.Item3,
            SemanticAnalysis.DeclarationReference.FieldDeclarationReference f => f.Item.Identifier,
            SemanticAnalysis.DeclarationReference.VariableDeclarationReference v => v.Item1.Identifier,
            SemanticAnalysis.DeclarationReference.ParameterDeclarationReference v => v.Item1.Identifier,
            _ => null,
        };
        if (identifier != null)
        {
            _writer.WriteAttributeString(Name("name"), identifier.Name);
            _writer.WriteAttributeString(Name("line"), identifier.Position.Line.ToString());
        }
    }
}

/// <summary>The object dependencies report: one Dependency element (its type, Source and Target) per edge.</summary>
public sealed class ObjectDependencyXmlWriter : PlainXmlReportWriter, IObjectDependencyWriter
{
    public ObjectDependencyXmlWriter(Stream stream, string? systemName) : base(stream, systemName, "ObjectDependencies") { }

    public void WriteObjectDependency(Graph.Triple<ObjectGraphNode, ObjectDependencyType> edge)
    {
        _writer.WriteStartElement("Dependency");
        _writer.WriteAttributeString("type", edge.Edge.ToString());
        WriteObject("Source", edge.Source);
        WriteObject("Target", edge.Target);
        _writer.WriteEndElement();
    }
}

/// <summary>The unreferenced objects report: one UnreferencedObject element per object.</summary>
public sealed class UnreferencedObjectXmlWriter : PlainXmlReportWriter
{
    public UnreferencedObjectXmlWriter(Stream stream, string? systemName) : base(stream, systemName, "UnreferencedObjects") { }

    public void WriteUnreferencedObject(ObjectGraphNode node) => WriteObject("UnreferencedObject", node);
}

/// <summary>
/// The usages report: a TargetObject element per object, a TargetSite element per declaration of
/// it that is used, and a SourceSite element per place that uses it (the object, and the
/// declaration the use stands in, if any).
/// </summary>
public class UsageXmlWriter : PlainXmlReportWriter, IUsageWriter
{
    public UsageXmlWriter(Stream stream, string? systemName) : this(stream, systemName, "Usages") { }

    protected UsageXmlWriter(Stream stream, string? systemName, string exportType) : base(stream, systemName, exportType) { }

    public void WriteTargetObjectStart(QualifiedObjectReference targetObject)
    {
        _writer.WriteStartElement("TargetObject");
        WriteObjectAttributes(targetObject, "");
    }

    public void WriteTargetSiteStart(SemanticAnalysis.DeclarationReference targetSite)
    {
        _writer.WriteStartElement("TargetSite");
        WriteDeclarationAttributes(targetSite, "");
    }

    public void WriteSourceSite(SemanticAnalysis.Link sourceSite)
    {
        _writer.WriteStartElement("SourceSite");
        switch (sourceSite)
        {
            case SemanticAnalysis.Link.ExternalReferenceLink e:
                WriteObjectAttributes(e.Item.ObjectReference, "object");
                WriteDeclarationAttributes(e.Item.Declaration, "declaration");
                break;
            case SemanticAnalysis.Link.ExternalObjectLink o:
                WriteObjectAttributes(o.objectRef, "object");
                break;
            default:
                _writer.WriteAttributeString("kind", sourceSite.GetType().Name.Replace("Link", ""));
                break;
        }
        _writer.WriteEndElement();
    }

    public void WriteTargetSiteStop() => _writer.WriteEndElement();

    public void WriteTargetObjectStop() => _writer.WriteEndElement();
}

/// <summary>The on-prem procedure usages report: the usages layout, for the procedures scoped OnPrem.</summary>
public sealed class OnPremProcedureUsageXmlWriter : UsageXmlWriter
{
    public OnPremProcedureUsageXmlWriter(Stream stream, string? systemName) : base(stream, systemName, "OnPremProcedureUsages") { }
}
