// Stands in for a Business Central service: an HttpListener on 127.0.0.1 (port chosen free at
// start) serving, under /BC/, the OData companies list (ODataV4/Company) and the metadata of the
// OData and API endpoints (ODataV4/$metadata, api/v2.0/$metadata) for a configured company list.
// Requests without the configured user name and password (basic authentication) get 401; unknown
// paths get 404. Every answer can be held back by a delay.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace BcService;

public sealed class BcServiceStandIn : IDisposable
{
    readonly HttpListener listener = new();
    readonly CancellationTokenSource stopping = new();
    readonly IReadOnlyList<string> companies;
    readonly string expectedAuthorization;
    readonly TimeSpan answerDelay;

    /// <summary>The root of the service's web services, e.g. http://127.0.0.1:port/BC/.</summary>
    public Uri ServiceUrl { get; }

    public BcServiceStandIn(IReadOnlyList<string> companies, string userName, string password, TimeSpan answerDelay = default)
    {
        this.companies = companies;
        this.answerDelay = answerDelay;
        expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{userName}:{password}"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        ServiceUrl = new Uri($"http://127.0.0.1:{port}/BC/");
        _ = Task.Run(ServeAsync);
    }

    async Task ServeAsync()
    {
        while (!stopping.IsCancellationRequested)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (stopping.IsCancellationRequested)
            {
                return;
            }
            _ = Task.Run(() => AnswerAsync(context));
        }
    }

    async Task AnswerAsync(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            if (answerDelay > TimeSpan.Zero)
                await Task.Delay(answerDelay, stopping.Token);
            var (status, contentType, body) = Answer(context.Request);
            response.StatusCode = status;
            if (status == 401)
                response.AddHeader("WWW-Authenticate", "Basic realm=\"BC\"");
            response.ContentType = contentType;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes, stopping.Token);
            response.Close();
        }
        catch (Exception)
        {
            // Stopped while answering, or the client went away.
            response.Abort();
        }
    }

    (int, string, string) Answer(HttpListenerRequest request)
    {
        if (request.Headers["Authorization"] != expectedAuthorization)
            return (401, "text/plain", "Unauthorized");
        string path = request.Url.AbsolutePath;
        if (request.HttpMethod != "GET")
            return (405, "text/plain", "Method not allowed");
        if (path == "/BC/ODataV4/Company")
            return (200, "application/json", CompaniesJson());
        if (path == "/BC/ODataV4/$metadata")
            return (200, "application/xml", Metadata("NAV", "Company"));
        if (path == "/BC/api/v2.0/$metadata")
            return (200, "application/xml", Metadata("Microsoft.NAV", "companies"));
        return (404, "text/plain", "Not found");
    }

    /// <summary>
    /// Each company's Display_Name is set to its Name here. In Business Central the display name is
    /// a separate value that can differ from the name.
    /// </summary>
    string CompaniesJson() =>
        JsonSerializer.Serialize(new Dictionary<string, object>
        {
            ["@odata.context"] = new Uri(ServiceUrl, "ODataV4/$metadata#Company").AbsoluteUri,
            ["value"] = companies.Select(name => new Dictionary<string, string> { ["Name"] = name, ["Display_Name"] = name }).ToArray(),
        });

    // An OData CSDL document declaring the company entity and its entity set.
    static string Metadata(string schemaNamespace, string entitySet)
    {
        XNamespace edmx = "http://docs.oasis-open.org/odata/ns/edmx";
        XNamespace edm = "http://docs.oasis-open.org/odata/ns/edm";
        var document = new XDocument(
            new XElement(edmx + "Edmx", new XAttribute("Version", "4.0"),
                new XElement(edmx + "DataServices",
                    new XElement(edm + "Schema", new XAttribute("Namespace", schemaNamespace),
                        new XElement(edm + "EntityType", new XAttribute("Name", "Company"),
                            new XElement(edm + "Key", new XElement(edm + "PropertyRef", new XAttribute("Name", "Name"))),
                            new XElement(edm + "Property", new XAttribute("Name", "Name"), new XAttribute("Type", "Edm.String"), new XAttribute("Nullable", "false")),
                            new XElement(edm + "Property", new XAttribute("Name", "Display_Name"), new XAttribute("Type", "Edm.String"))),
                        new XElement(edm + "EntityContainer", new XAttribute("Name", "Default"),
                            new XElement(edm + "EntitySet", new XAttribute("Name", entitySet), new XAttribute("EntityType", $"{schemaNamespace}.Company")))))));
        return document.ToString();
    }

    public void Dispose()
    {
        stopping.Cancel();
        listener.Close();
    }
}
