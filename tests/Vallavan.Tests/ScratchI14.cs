using Microsoft.FSharp.Collections;
using Vallavan.Graph;
using Vallavan.Syntax;
using Xunit;
using Xunit.Abstractions;

namespace Vallavan.Tests;

public class ScratchI14(ITestOutputHelper output)
{
    private sealed class W : ICodeGraphWriter
    {
        public int n, e;
        public void StartWriteNode(NodeLabel label) { }
        public void WriteProperty(NodePropertyName name, string value) { }
        public int StopWriteNode() => n++;
        public void StartWriteEdge(int from1, EdgeLabel label, int to1) { }
        public void StopWriteEdge() => e++;
    }

    static string SampleDir([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Sample");
    [Fact]
    public void Scratch()
    {
        var fails = 0;
        foreach (var f in Directory.GetFiles(Path.Combine(SampleDir(), "src")))
        foreach (var o in AlObjectParser.Parse(File.ReadAllText(f), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty))
        foreach (var opt in new[] { new GraphDetailingOptions(false, true, false), new GraphDetailingOptions(true, true, true) })
        {
            try { var w = new W(); WorkspaceCodeGraphTranslations.translateObject(w, opt, new BuildContext(), 1, o); output.WriteLine($"{Path.GetFileName(f)} {opt.Flow} ok {w.n} {w.e}"); }
            catch (Exception ex) { fails++; output.WriteLine($"{Path.GetFileName(f)} {opt.Flow} FAIL {ex.GetType().Name}: {ex.Message} {ex.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains("Graph"))}"); }
        }
        Assert.Equal(0, fails);
    }
}
