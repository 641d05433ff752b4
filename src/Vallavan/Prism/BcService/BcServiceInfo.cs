namespace Vallavan.Prism.BcService;

using System;

/// <summary>
/// Where a Business Central service is found and which of its endpoints are checked.
/// </summary>
public static class BcServiceInfo
{
    /// <summary>
    /// The service endpoints whose metadata is checked, in the order they are checked.
    /// </summary>
    public enum ServiceEndPoint
    {
        ODataServices,
        ApiServices,
    }

    /// <summary>
    /// A service's addresses: ServiceUrl is the root of its web services (ending in '/'),
    /// ApplicationUrl the web client's address.
    /// </summary>
    [Serializable]
    public sealed record ServiceInfo(Uri ServiceUrl, Uri ApplicationUrl)
    {
        public Uri CompaniesUrl => new Uri(ServiceUrl, "ODataV4/Company");

        public Uri MetadataUrl(ServiceEndPoint ep) =>
            new Uri(ServiceUrl, ep == ServiceEndPoint.ODataServices ? "ODataV4/$metadata" : "api/v2.0/$metadata");
    }
}
