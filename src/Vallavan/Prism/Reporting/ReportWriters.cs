/*
 * Defines the contracts for writing Prism reports: every writer emits a header and a trailer, a
 * usage writer reports source sites between start/stop calls for target sites and target objects,
 * and a dependency writer emits object graph edges. XmlReportWriter opens an indented XML writer
 * over a caller-supplied stream and leaves header and trailer output to subclasses.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism;
using Vallavan.Semantics;

namespace Vallavan.Prism.Reporting;

public interface IPrismReportWriter
{
    void WriteHeader(PrismReportHeader header);

    void WriteTrailer();
}

public interface IUsageWriter : IPrismReportWriter
{
    void WriteTargetObjectStart(Vallavan.Workspace.QualifiedObjectReference targetObject);

    void WriteTargetSiteStart(SemanticAnalysis.DeclarationReference targetSite);

    void WriteSourceSite(SemanticAnalysis.Link sourceSite);

    void WriteTargetSiteStop();

    void WriteTargetObjectStop();
}

public interface IObjectDependencyWriter : IPrismReportWriter
{
    void WriteObjectDependency(Graph.Triple<ObjectGraphNode, ObjectDependencyType> edge);
}

[Serializable]
public abstract class XmlReportWriter : IPrismReportWriter
{
    internal readonly XmlWriter _writer;
    internal readonly string _exportType;

    internal bool _isHeaderWritten;
    internal bool _isTrailerWritten;

    protected XmlReportWriter(Stream stream, string? systemName, string exportType)
    {
        _exportType = exportType;
        // Passing false to UTF8Encoding leaves out the byte order mark, so the report starts
        // directly with XML text.
        _writer = XmlWriter.Create(stream, new XmlWriterSettings
        {
            Indent = true,
            Encoding = new System.Text.UTF8Encoding(false)
        });
    }

    public abstract void WriteHeader(PrismReportHeader header);

    public abstract void WriteTrailer();
}
