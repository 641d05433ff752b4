/*
 * Checks a Business Central service as a chain of F# async steps. CheckServiceAsync runs the
 * companies request first, and only if that yields no failure does it start CheckMetadata at
 * ODataServices. CheckMetadata fetches one endpoint's metadata and hands the outcome to
 * ContinueAfterMetadataCheck. That step either stops at a failure or calls CheckMetadata again
 * with the next ServiceEndPoint value, until it passes the last one. A failure travels as an
 * EndpointFailure, pairing the endpoint with a ServiceError that says what went wrong. The
 * declared order of ServiceEndPoint members is therefore the order in which endpoints are checked.
 */
namespace Vallavan.Prism.BcService;

using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using EndpointFailure = System.Tuple<BcServiceInfo.ServiceEndPoint, BcServiceClient.ServiceError>;

public static partial class BcServiceClient
{
    /// <summary>
    /// Why a service endpoint did not answer as it should.
    /// </summary>
    [Serializable]
    public abstract class ServiceError
    {
        /// <summary>
        /// The subclass constructors are internal, so code outside the assembly builds errors only
        /// through these factories.
        /// </summary>
        public static ServiceError NewAuthenticationError(string item) => new AuthenticationError(item);
        public static ServiceError NewNotFound(string item) => new NotFound(item);
        public static ServiceError NewHttpError(HttpStatusCode item1, string item2) => new HttpError(item1, item2);
        public static ServiceError NewConnectionError(string item) => new ConnectionError(item);
        public static ServiceError NewTimeout(string item) => new Timeout(item);

        public sealed class AuthenticationError : ServiceError
        {
            public readonly string Item;
            internal AuthenticationError(string item) => Item = item;
        }

        public sealed class NotFound : ServiceError
        {
            public readonly string Item;
            internal NotFound(string item) => Item = item;
        }

        /// <summary>
        /// Keeps the response's status code together with a text for it.
        /// </summary>
        public sealed class HttpError : ServiceError
        {
            public readonly HttpStatusCode Item1;
            public readonly string Item2;
            internal HttpError(HttpStatusCode item1, string item2)
            {
                Item1 = item1;
                Item2 = item2;
            }
        }

        public sealed class ConnectionError : ServiceError
        {
            public readonly string Item;
            internal ConnectionError(string item) => Item = item;
        }

        public sealed class Timeout : ServiceError
        {
            public readonly string Item;
            internal Timeout(string item) => Item = item;
        }
    }

    /// <summary>
    /// Checks the service: first its companies list (credentials and address), then the metadata of
    /// each endpoint in turn. None when all answered; otherwise the first endpoint that failed and why.
    /// </summary>
    public static FSharpAsync<FSharpOption<EndpointFailure>> CheckServiceAsync(Context context, BcServiceInfo.ServiceInfo serviceInfo, HttpClient client)
    {
        // Delay means the companies request is not sent until the returned async is run.
        FSharpAsync<FSharpOption<EndpointFailure>> companiesCheck = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RequestCompaniesEndpoint(context, serviceInfo, client));
        // An F# None option is null, so a non-null value is a failure. It is returned as it is and
        // the metadata checks never run.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(companiesCheck, FSharpFunc<FSharpOption<EndpointFailure>, FSharpAsync<FSharpOption<EndpointFailure>>>.FromConverter(
            companies => companies != null
                ? ExtraTopLevelOperators.DefaultAsyncBuilder.Return(companies)
                : CheckMetadata(context, serviceInfo, client, BcServiceInfo.ServiceEndPoint.ODataServices)));
    }

    /// <summary>
    /// GETs url and maps the answer to an optional failure of endpoint.
    /// </summary>
    internal static FSharpAsync<FSharpOption<EndpointFailure>> CheckEndpoint(Context @this, BcServiceInfo.ServiceEndPoint endpoint, HttpClient client, Uri url)
    {
        // The request object is built now, but Delay defers sending it until the async runs.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RequestEndpoint(@this, endpoint, client, url));
    }

    /// <summary>
    /// GETs the metadata of ep, then goes on with the endpoints after it.
    /// </summary>
    internal static FSharpAsync<FSharpOption<EndpointFailure>> CheckMetadata(Context @this, BcServiceInfo.ServiceInfo serviceInfo, HttpClient client, BcServiceInfo.ServiceEndPoint ep)
    {
        // For ODataServices the URL is ServiceUrl plus ODataV4/$metadata, and for ApiServices it
        // is api/v2.0/$metadata. The pending string is paired with ep so that any failure names
        // this endpoint.
        FSharpAsync<FSharpOption<EndpointFailure>> metadataCheck = AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new BindMetadataResponse(ep, @this.GetStringAsync(client, serviceInfo.MetadataUrl(ep))));
        // The continuation carries the context, addresses and client so it can start the next
        // endpoint's check itself.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(metadataCheck, new ContinueAfterMetadataCheck(@this, serviceInfo, client, ep));
    }

    internal sealed partial class EndpointResponseCheck
    {
        public BcServiceInfo.ServiceEndPoint endpoint;

        [DebuggerNonUserCode]
        internal EndpointResponseCheck(BcServiceInfo.ServiceEndPoint endpoint)
        {
            this.endpoint = endpoint;
        }
    }

    /// <summary>
    /// Completes the async activation with the endpoint check's result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnEndpointCheck : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        /// <summary>
        /// The outcome to hand back, stored when the closure is built.
        /// </summary>
        public FSharpOption<EndpointFailure> failure;

        [DebuggerNonUserCode]
        internal ReturnEndpointCheck(FSharpOption<EndpointFailure> failure)
        {
            this.failure = failure;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            // Completes the activation directly with the stored outcome. No further request is
            // made.
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, failure);
        }
    }

    internal sealed partial class ContinueAfterMetadataCheck
    {
        [DebuggerNonUserCode]
        internal ContinueAfterMetadataCheck(Context @this, BcServiceInfo.ServiceInfo serviceInfo, HttpClient client, BcServiceInfo.ServiceEndPoint ep)
        {
            this.@this = @this;
            this.serviceInfo = serviceInfo;
            this.client = client;
            this.ep = ep;
        }

        public override FSharpAsync<FSharpOption<EndpointFailure>> Invoke(FSharpOption<EndpointFailure> metadataCheck)
        {
            // A failure ends the check; otherwise the next endpoint's metadata is asked, and after
            // the last endpoint the (empty) result stands.
            if (metadataCheck != null)
            {
                // Wraps the failure so the chain ends with it and skips the remaining endpoints.
                return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataCheck(metadataCheck));
            }

            // Enum arithmetic moves to the next member. ODataServices (0) + 1 gives ApiServices
            // (1), and ApiServices + 1 gives 2, which is not defined. The members' values must
            // therefore stay consecutive, because a gap would end the checks early.
            BcServiceInfo.ServiceEndPoint next = ep + 1;
            if (!Enum.IsDefined(next))
            {
                // Here metadataCheck is null, so the chain completes with None, meaning every
                // endpoint answered.
                return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataCheckResult(metadataCheck));
            }

            // Each call handles one endpoint, so the recursion is only as deep as the number of
            // ServiceEndPoint members.
            return CheckMetadata(@this, serviceInfo, client, next);
        }
    }
}
