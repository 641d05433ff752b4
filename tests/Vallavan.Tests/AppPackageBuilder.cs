/*
 * Turns an App record into the bytes of a package file. Manifest renders the XML and Symbols
 * renders the JSON. Zip packs both, and Build puts a fixed header in front of that zip. When
 * readyToRun is set, Build wraps the result in a second zip together with a readytorun.json that
 * names the inner entry. Write saves the bytes under App.FileName, and other tests use it to put
 * BaseModule and SystemApp into a workspace's .alpackages folder.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace Vallavan.Tests;

/// <summary>
/// Builds small .app packages for the tests: a NAVX header, then a zip of NavxManifest.xml and
/// SymbolReference.json; the ReadyToRun form is a zip of readytorun.json and that .app.
/// </summary>
public static class AppPackageBuilder
{
    /// <summary>An object of the symbols: Kind is its SymbolReference.json key (Tables, Pages, EnumTypes, Reports, PermissionSets...); Members are a table's fields or an enum's values.</summary>
    public sealed record Obj(string Kind, int Id, string Name, params string[] Members);

    /// <summary>
    /// MinVersion is copied into the manifest attribute as written and is not parsed here.
    /// </summary>
    public sealed record Dependency(Guid Id, string Name, string Publisher, string MinVersion);

    /// <summary>
    /// Version is used as given, both in the file name and in the manifest. A null Platform leaves
    /// the Platform attribute out of the manifest entirely.
    /// </summary>
    public sealed record App(Guid Id, string Name, string Publisher, string Version, Dependency[] Dependencies, Obj[] Objects, string Platform = null, bool ShowMyCode = false)
    {
        /// <summary>
        /// For BaseModule this gives "Vallavan Samples_Base Module_2.0.0.0.app". It is also the
        /// entry name inside a ReadyToRun package and the value readytorun.json points at.
        /// </summary>
        public string FileName => $"{Publisher}_{Name}_{Version}.app";
    }

    /// <summary>The Base Module the sample workspace depends on.</summary>
    public static App BaseModule { get; } = new(Guid.Parse("7c1e9b2a-4d3f-4a6b-8e5c-0f9d8c7b6a52"), "Base Module", "Vallavan Samples", "2.0.0.0", [],
    [
        new("Tables", 50100, "Base Item", "No.", "Description"), new("Pages", 50100, "Base Item Card"), new("Pages", 50101, "Base Role Center"),
        new("EnumTypes", 50100, "Base Kind", "None", "Standard"), new("Reports", 50100, "Base Item List"), new("PermissionSets", 50100, "Base Permissions"),
    ], Platform: "24.0.0.0");

    /// <summary>Microsoft's System app (the platform), at the sample's platform version.</summary>
    public static App SystemApp { get; } = new(Vallavan.Syntax.KnownModules.Microsoft.System.Id, "System", "Microsoft", "24.0.0.0", [], [new("Codeunits", 2000000004, "Company-Initialize")]);

    /// <summary>
    /// Returns the complete package in memory; nothing is written to disk.
    /// </summary>
    public static byte[] Build(App app, bool readyToRun = false)
    {
        // The manifest entry is added before the symbol entry, so the archive lists them in that
        // order.
        byte[] zip = Zip(("NavxManifest.xml", Encoding.UTF8.GetBytes(Manifest(app))), ("SymbolReference.json", Encoding.UTF8.GetBytes(Symbols(app).ToJsonString())));
        // The header is "NAVX", two fixed 32-bit values, the 16 bytes of the app id, the zip
        // length as a 64-bit value and "NAVX" again, all in the machine's byte order. The zip
        // follows directly after it.
        var package = new MemoryStream();
        package.Write("NAVX"u8);
        package.Write(BitConverter.GetBytes(40u));
        package.Write(BitConverter.GetBytes(2u));
        package.Write(app.Id.ToByteArray());
        package.Write(BitConverter.GetBytes((ulong)zip.Length));
        package.Write("NAVX"u8);
        package.Write(zip);
        // The outer zip holds readytorun.json first and then the full headered package under
        // FileName. The plain form is just the headered package.
        return readyToRun
            ? Zip(("readytorun.json", Encoding.UTF8.GetBytes($"{{\"embeddedApp\":\"{app.FileName}\"}}")), (app.FileName, package.ToArray()))
            : package.ToArray();
    }

    /// <summary>Writes the package into folder under its usual file name; returns its path.</summary>
    public static string Write(string folder, App app, bool readyToRun = false)
    {
        // The folder is created if it is missing, so the first call for a fresh .alpackages folder
        // works.
        Directory.CreateDirectory(folder);
        string path = Path.Join(folder, app.FileName);
        // Writing a second package with the same App overwrites the earlier file.
        File.WriteAllBytes(path, Build(app, readyToRun));
        return path;
    }

    /// <summary>
    /// Entries are written in the order they are passed. Duplicate names are not checked.
    /// </summary>
    static byte[] Zip(params (string Name, byte[] Bytes)[] entries)
    {
        var stream = new MemoryStream();
        // leaveOpen is true so the MemoryStream is still readable after the archive is disposed.
        // Disposing the archive writes the central directory, so ToArray has to come after this
        // block.
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (var (name, bytes) in entries)
            {
                using Stream s = zip.CreateEntry(name).Open();
                s.Write(bytes);
            }
        }
        return stream.ToArray();
    }

    /// <summary>
    /// ShowMyCode is rendered by bool formatting as "True" or "False". With no dependencies the
    /// Dependencies element is written empty.
    /// </summary>
    static string Manifest(App app) =>
        $"""
        <?xml version="1.0" encoding="utf-8"?>
        <Package xmlns="http://schemas.microsoft.com/navx/2015/manifest">
          <App Id="{app.Id}" Name="{app.Name}" Publisher="{app.Publisher}" Version="{app.Version}" {(app.Platform == null ? "" : $"Platform=\"{app.Platform}\"")} ShowMyCode="{app.ShowMyCode}" />
          <Dependencies>{string.Concat(app.Dependencies.Select(d => $"<Dependency Id=\"{d.Id}\" Name=\"{d.Name}\" Publisher=\"{d.Publisher}\" MinVersion=\"{d.MinVersion}\" />"))}</Dependencies>
        </Package>
        """;

    /// <summary>
    /// The fixed top-level keys come first, followed by one array per object kind. GroupBy keeps
    /// the order in which each kind first appears, and objects of the same kind are collected into
    /// one array even if they are listed apart.
    /// </summary>
    static JsonObject Symbols(App app)
    {
        var symbols = new JsonObject { ["RuntimeVersion"] = "13.0", ["AppId"] = app.Id.ToString(), ["Name"] = app.Name, ["Publisher"] = app.Publisher, ["Version"] = app.Version };
        foreach (var kind in app.Objects.GroupBy(o => o.Kind))
        {
            symbols[kind.Key] = new JsonArray(kind.Select(o =>
            {
                var obj = new JsonObject { ["Id"] = o.Id, ["Name"] = o.Name };
                // Field ids start at 1 and every field is typed Text. For Base Item this gives
                // "No." with Id 1 and "Description" with Id 2.
                if (o.Kind == "Tables")
                    obj["Fields"] = new JsonArray(o.Members.Select((m, i) => (JsonNode)new JsonObject { ["Id"] = i + 1, ["Name"] = m, ["TypeDefinition"] = new JsonObject { ["Name"] = "Text" } }).ToArray());
                // Enum ordinals start at 0: Base Kind gets None = 0 and Standard = 1. Members of
                // any other kind are dropped.
                if (o.Kind == "EnumTypes")
                    obj["Values"] = new JsonArray(o.Members.Select((m, i) => (JsonNode)new JsonObject { ["Name"] = m, ["Ordinal"] = i }).ToArray());
                return (JsonNode)obj;
            }).ToArray());
        }
        return symbols;
    }
}
