/*
 * Runs each report subcommand through Program.Main against its own temporary copy of the sample
 * workspace, then loads the XML written to --output and checks its contents. Report builds the
 * command line, asserts a zero exit code, an XML declaration and a Header that carries the
 * workspace path and system name, and deletes the copy in a finally block. The tests then query
 * the returned root element, which stays usable because XDocument.Load holds the whole document in
 * memory. Name and Site turn elements into the strings the assertions compare, and the xUnit
 * collection keeps these tests from running in parallel with others in it.
 */
using System.Xml.Linq;
using Vallavan.PrismCmd;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The report commands, from the program's start, on a copy of the sample workspace.</summary>
[Collection("Program output")]
public class ReportCommandTests
{
    /// <summary>Runs `report {command} {sample} {arguments} --output … --system-name Test`; checks the exit code and the header.</summary>
    static async Task<XElement> Report(string command, params string[] arguments)
    {
        // Each call gets a fresh copy, and the report file is written inside it, so the finally
        // block removes both.
        string root = IndexCommandTests.SampleWorkspace();
        string output = Path.Join(root, "report.xml");
        try
        {
            // The spread puts the extra arguments between the workspace and the options, so
            // Report("usages", "Sample Management") runs report usages <root> "Sample Management"
            // --output <root>/report.xml --system-name Test.
            Assert.Equal(0, await Program.Main(["report", command, root, .. arguments, "--output", output, "--system-name", "Test"]));
            var report = XDocument.Load(output);
            Assert.NotNull(report.Declaration);
            // The attributes are read in the order workspace, systemName and must equal the root
            // path and "Test" in that order.
            Assert.Equal([root, "Test"], new[] { "workspace", "systemName" }.Select(a => report.Root.Element("Header").Attribute(a).Value));
            return report.Root;
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// With no prefix it reads "type" and "name"; with a prefix it capitalises the rest, so
    /// "object" reads objectType and objectName, giving for example "Codeunit SampleHelper". A
    /// missing attribute throws on .Value.
    /// </summary>
    static string Name(XElement e, string prefix = "") => $"{e.Attribute(prefix + (prefix == "" ? "type" : "Type")).Value} {e.Attribute(prefix + (prefix == "" ? "name" : "Name")).Value}";

    /// <summary>
    /// It yields strings such as "Codeunit SampleHelper.WriteLog"; if declarationName is missing,
    /// the null interpolates as empty and the string ends in a bare dot.
    /// </summary>
    static string Site(XElement e) => $"{Name(e, "object")}.{e.Attribute("declarationName")?.Value}";

    [Fact]
    public async Task DependenciesListEachObjectsDependenciesWithTheirType()
    {
        // Each entry reads source, dependency type, target, and Contains checks only these
        // entries, so extra dependencies in the report do not fail the test.
        var dependencies = (await Report("dependencies")).Elements("Dependency")
            .Select(d => $"{Name(d.Element("Source"))} {d.Attribute("type").Value} {Name(d.Element("Target"))}").ToList();
        Assert.Contains("Codeunit SampleHelper Call Codeunit Sample Management", dependencies);
        Assert.Contains("PageCustomization Sample Card Customization Customizes Page Sample Customer Card", dependencies);
        Assert.Contains("Table Sample Order TableRelation Table Sample Customer", dependencies);
        Assert.Contains("Codeunit Sample Mail Notifier Implements Interface Sample Notifier", dependencies);
        Assert.Contains("PermissionSetExtension Sample Base Permissions Ext Reference Page Sample Customer Card", dependencies);
    }

    [Fact]
    public async Task UnreferencedListsExactlyTheObjectsNothingRefersTo()
    {
        // Both sides are ordered, so report order does not matter, but the set, including any
        // duplicates, must match exactly.
        var unreferenced = (await Report("unreferenced")).Elements("UnreferencedObject").Select(o => Name(o)).Order();
        Assert.Equal(new[]
        {
            "Codeunit Sample Mail Notifier", "ControlAddIn Sample Chart", "EnumExtension Sample Base Kind Ext", "PageCustomization Sample Card Customization",
            "PageExtension Sample Base Item Card Ext", "PermissionSet Sample Permissions", "PermissionSetExtension Sample Base Permissions Ext",
            "Profile Sample Profile", "Query Sample Orders", "Report Sample Customer List", "ReportExtension Sample Base Item List Ext",
            "TableExtension Sample Base Item Ext", "XmlPort Sample Customers",
        }.Order(), unreferenced);
    }

    [Fact]
    public async Task OnPremListsTheProceduresScopedOnPremWithThePlacesThatUseThem()
    {
        // Single runs across the TargetSites of all TargetObjects, so the report must hold exactly
        // one OnPrem procedure.
        var site = Assert.Single((await Report("onprem")).Elements("TargetObject").Elements("TargetSite"));
        Assert.Equal(("Codeunit Sample Management", "ResetCounters"), (Name(site.Parent), site.Attribute("name").Value));
        Assert.Equal(["Codeunit SampleHelper.WriteLog"], site.Elements("SourceSite").Select(Site));
    }

    [Fact]
    public async Task UsagesListTheUsedDeclarationsOfTheObjectAndThePlacesThatUseThem()
    {
        var target = Assert.Single((await Report("usages", "Sample Management")).Elements("TargetObject"));
        // Sites without a name are keyed by their kind; ToDictionary throws if two sites produce
        // the same key.
        var sites = target.Elements("TargetSite").ToDictionary(s => s.Attribute("name")?.Value ?? s.Attribute("kind").Value, s => s.Elements("SourceSite").Select(Site).ToList());
        Assert.Equal("Codeunit Sample Management", Name(target));
        Assert.Equal(["Codeunit SampleHelper.WriteLog"], sites["ResetCounters"]);
    }
}
