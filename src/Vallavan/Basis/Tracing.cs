/*
 * Wraps System.Diagnostics activities and Serilog logging in helpers that F# code can call.
 * Trace<T>, Trace.create and Tracers.atrace all share one ActivitySource, and the OTelExtensions
 * methods do nothing when an activity is null, which is what StartActivity returns when nobody
 * listens. For logging, a caller's function receives an ILogWriter or ILogCommitter and pushes
 * text and named values into it, one piece at a time or as LogInstr lists. SerilogExtensions.Write
 * hands that function a TemplateWriter, which turns the pieces into a Serilog message template
 * plus a positional value array, and then writes a single event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;

namespace Vallavan.Basis;

public static class PrismActivitySources {
    /// <summary>
    /// The one source behind every helper in this file, so a listener subscribed to
    /// "Vallavan.Prism" sees all of their activities.
    /// </summary>
    public static readonly ActivitySource activitySource = new ActivitySource("Vallavan.Prism");
}

/// <summary>
/// Starts activities named after T ("T.name"), tagged with a level; each call returns null when
/// nobody listens.
/// </summary>
public sealed class Trace<T> {
    readonly ActivitySource source;
    /// <summary>
    /// The simple type name, without its namespace: for Trace&lt;Parser&gt;, Start("run", ...)
    /// names the activity "Parser.run".
    /// </summary>
    readonly string prefix = typeof(T).Name;

    public Trace(ActivitySource source) {
        this.source = source;
    }

    Activity Start(string name, string level) {
        // StartActivity returns null when no listener samples the source, hence the
        // null-conditional tag and a possibly null return.
        Activity activity = source.StartActivity($"{prefix}.{name}");
        activity?.SetTag("level", level);
        return activity;
    }

    /// <summary>
    /// The level is only a "level" tag on the activity; it filters nothing, and each of these four
    /// calls starts an activity in the same way.
    /// </summary>
    public Activity Verbose(string name) => Start(name, "verbose");
    public Activity Debug(string name) => Start(name, "debug");
    public Activity Info(string name) => Start(name, "info");
    public Activity Error(string name) => Start(name, "error");
}

public static class Trace {
    /// <summary>
    /// Every Trace&lt;T&gt; made here shares PrismActivitySources.activitySource.
    /// </summary>
    public static Trace<T> create<T>() => new Trace<T>(PrismActivitySources.activitySource);
}

/// <summary>A named trace that is not tied to a type.</summary>
public sealed class ATrace {
    public ATrace(ActivitySource source, string name) {
        this.Source = source;
        this.Name = name;
    }

    public ActivitySource Source { get; }
    public string Name { get; }
}

public static class Tracers {
    /// <summary>
    /// Only pairs the shared source with a name; it starts no activity.
    /// </summary>
    public static ATrace atrace(string name) => new ATrace(PrismActivitySources.activitySource, name);
}

/// <summary>Helpers on activities that may be null (nobody listening).</summary>
public static class OTelExtensions {
    /// <summary>
    /// Static helpers rather than extension methods (except SetException and AddExceptionEvent), so
    /// a null span is simply skipped.
    /// </summary>
    public static void SetTag(Activity span, string key, object value) => span?.SetTag(key, value);

    public static void AddTag(Activity span, string key, object value) => span?.AddTag(key, value);

    /// <summary>
    /// An F# None option is null at run time, so None sets no tag, while Some sets the unwrapped
    /// value rather than the option.
    /// </summary>
    public static void SetTagOption<T>(Activity span, string key, FSharpOption<T> value) {
        if (value != null) {
            span?.SetTag(key, value.Value);
        }
    }

    public static void AddEvent(Activity span, string name) => span?.AddEvent(new ActivityEvent(name));

    /// <summary>Adds an event carrying the tags.</summary>
    public static void AddEvent<T>(Activity span, string name, IEnumerable<Tuple<string, T>> tags) {
        // Returning early skips enumerating tags when nobody listens.
        if (span == null) {
            return;
        }
        ActivityTagsCollection collection = new ActivityTagsCollection();
        foreach (Tuple<string, T> tag in tags) {
            // Indexer assignment means a repeated key keeps its last value instead of throwing.
            collection[tag.Item1] = tag.Item2;
        }
        span.AddEvent(new ActivityEvent(name, tags: collection));
    }

    /// <summary>
    /// Despite its name, this records an event called name that carries the tags; it sets no tags
    /// on the activity itself.
    /// </summary>
    public static void AddTags<T>(Activity span, string name, FSharpList<Tuple<string, T>> tags) => AddEvent(span, name, tags);

    /// <summary>Adds an "exception" event (with the extra tags) and marks the activity failed.</summary>
    public static void RecordException<T>(Activity span, Exception ex, IEnumerable<Tuple<string, T>> tags) {
        if (span == null) {
            return;
        }
        // The exception.* keys are the OpenTelemetry names for an exception event; the stacktrace
        // entry uses ex.ToString(), which also carries the type, the message and any inner
        // exceptions.
        ActivityTagsCollection collection = new ActivityTagsCollection {
            ["exception.type"] = ex.GetType().FullName,
            ["exception.message"] = ex.Message,
            ["exception.stacktrace"] = ex.ToString()
        };
        // Caller tags come after the exception keys, so a caller tag named "exception.message"
        // replaces the built-in one.
        foreach (Tuple<string, T> tag in tags) {
            collection[tag.Item1] = tag.Item2;
        }
        span.AddEvent(new ActivityEvent("exception", tags: collection));
        // The event alone does not fail the activity; this status call is what marks it as an
        // error, with the message as its description.
        span.SetStatus(ActivityStatusCode.Error, ex.Message);
    }

    /// <summary>
    /// An empty array of object tuples chooses the generic overload with T = object.
    /// </summary>
    public static void RecordException(Activity span, Exception ex) => RecordException(span, ex, Array.Empty<Tuple<string, object>>());

    public static void SetError(Activity span, Exception ex) => RecordException(span, ex);

    public static void SetException(this Activity span, Exception ex) => RecordException(span, ex);

    /// <summary>Records a failure that is not an exception object: an event named after it.</summary>
    public static void AddExceptionEvent(this Activity span, string name, Tuple<string, object>[] tags) => AddEvent(span, name, tags);

    public static void SetStatus(Activity span, string status) {
        // The text goes into a "status" tag, while the activity's own status is always set to Ok,
        // whatever the text says.
        span?.SetTag("status", status);
        span?.SetStatus(ActivityStatusCode.Ok);
    }
}

public static class ILoggerExtensions {
    /// <summary>
    /// A null logger logs nothing; LogError, logError and Error below all pass straight through to
    /// this method.
    /// </summary>
    public static void LogException(ILogger logger, Exception ex, string messageTemplate, object[] propertyValues) =>
        logger?.Error(ex, messageTemplate, propertyValues);

    public static void LogError(this ILogger logger, Exception ex, string messageTemplate, object[] propertyValues) => LogException(logger, ex, messageTemplate, propertyValues);

    public static void logError(ILogger logger, Exception ex, string messageTemplate, object[] propertyValues) => LogException(logger, ex, messageTemplate, propertyValues);

    public static void Error(ILogger logger, Exception ex, string messageTemplate, object[] propertyValues) => LogException(logger, ex, messageTemplate, propertyValues);
}

/// <summary>Builds one log event piece by piece: text, and named values.</summary>
public interface ILogWriter {
    /// <summary>
    /// Text is literal wording; Var adds a named hole whose value is supplied separately.
    /// </summary>
    void Text(string text);
    void Var(string name, object value);
}

/// <summary>A log writer for several lines: indentation and "name = value" pairs.</summary>
public interface ILogCommitter : ILogWriter {
    /// <summary>
    /// The multi-line operations; only TemplateWriter in SerilogExtensions implements them here.
    /// </summary>
    void Newline();
    void Indent();
    void Unindent();
    void Eq(string name, object value);
}

/// <summary>One piece of a log line: text, or a named value.</summary>
[Serializable]
public abstract class LogInstr {
    /// <summary>
    /// The private constructor lets only the nested TextInstr and VarInstr derive, so a LogInstr is
    /// always one or the other.
    /// </summary>
    LogInstr() {
    }

    public static LogInstr NewText(string item) => new TextInstr(item);
    public static LogInstr NewVar(string name, object value) => new VarInstr(name, value);

    internal abstract void WriteTo(ILogWriter writer);

    [Serializable]
    public sealed class TextInstr : LogInstr {
        internal TextInstr(string item) { this.Item = item; }
        public string Item { get; }
        internal override void WriteTo(ILogWriter writer) => writer.Text(Item);
    }

    [Serializable]
    public sealed class VarInstr : LogInstr {
        internal VarInstr(string name, object value) { this.Name = name; this.Value = value; }
        public string Name { get; }
        public object Value { get; }
        internal override void WriteTo(ILogWriter writer) => writer.Var(Name, Value);
    }
}

public static class LogVar {
    public static LogInstr Of(string name, object value) => LogInstr.NewVar(name, value);
}

public static class ILogWriterExtensions {
    /// <summary>
    /// Pieces are written in array order and the line is then ended, so the next piece starts a
    /// new, indented line.
    /// </summary>
    public static void WriteLine(ILogCommitter writer, LogInstr[] line) {
        foreach (LogInstr instr in line) {
            instr.WriteTo(writer);
        }
        writer.Newline();
    }
}

public static class SerilogExtensions {
    /// <summary>
    /// Lets the writer build the message template and its values, then writes one event; nothing
    /// is built when the level is off.
    /// </summary>
    public static void Write(ILogger logger, LogEventLevel level, Exception ex, FSharpFunc<ILogWriter, Unit> write) {
        // The level is checked before write runs, so the callback, and any work or side effects
        // inside it, are skipped entirely when the level is off.
        if (logger == null || !logger.IsEnabled(level)) {
            return;
        }
        TemplateWriter writer = new TemplateWriter();
        write.Invoke(writer);
        // Serilog binds the values to the template's holes by position, so Values must stay in the
        // same order as the Var calls.
        logger.Write(level, ex, writer.Template, writer.Values.ToArray());
    }

    /// <summary>
    /// The same as above, for multi-line writers and without an exception.
    /// </summary>
    public static void Write(ILogger logger, LogEventLevel level, FSharpFunc<ILogCommitter, Unit> write) {
        if (logger == null || !logger.IsEnabled(level)) {
            return;
        }
        TemplateWriter writer = new TemplateWriter();
        write.Invoke(writer);
        logger.Write(level, writer.Template, writer.Values.ToArray());
    }

    /// <summary>
    /// Collects the template text and the values for a single event; it holds state, so each Write
    /// call uses a new one.
    /// </summary>
    sealed class TemplateWriter : ILogCommitter {
        readonly StringBuilder template = new StringBuilder();
        internal readonly List<object> Values = new List<object>();
        int indent;
        /// <summary>
        /// Starts false, so the first line is never indented.
        /// </summary>
        bool lineStart;

        /// <summary>
        /// Trailing newlines are removed, so a WriteLine at the end leaves no empty last line.
        /// </summary>
        internal string Template => template.ToString().TrimEnd('\n');

        /// <summary>
        /// Indentation is added at the first write on a line, so an Indent or Unindent made just
        /// after Newline still affects that line.
        /// </summary>
        void StartLine() {
            if (lineStart) {
                template.Append(' ', indent * 2);
                lineStart = false;
            }
        }

        public void Text(string text) {
            StartLine();
            // Braces are doubled so that literal text cannot open a hole: "a{b}" becomes "a{{b}}".
            template.Append(text.Replace("{", "{{").Replace("}", "}}"));
        }

        public void Var(string name, object value) {
            StartLine();
            // The name is inserted unescaped and becomes the event's property name.
            template.Append('{').Append(name).Append('}');
            Values.Add(value);
        }

        public void Eq(string name, object value) {
            // After Newline at indent 1, Eq("count", 3) appends "  count = {count}" and adds 3 to
            // Values.
            Text(name + " = ");
            Var(name, value);
        }

        public void Newline() {
            template.Append('\n');
            lineStart = true;
        }

        public void Indent() => indent++;

        /// <summary>
        /// Clamped at zero, so an extra Unindent is harmless.
        /// </summary>
        public void Unindent() => indent = Math.Max(0, indent - 1);
    }
}
