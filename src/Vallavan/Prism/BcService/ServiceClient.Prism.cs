/*
 * Checks whether a service endpoint answers by sending an HTTP request and turning the outcome
 * into an optional pair of endpoint and ServiceError, where None means the endpoint passed. Each
 * step is an F# function object: RequestEndpoint asks the Context for the response through
 * GetStringAsync, BindEndpointResponse binds that pending response to EndpointResponseCheck, and
 * the check hands back its verdict wrapped by MakeAsync. The metadata path keeps the same request,
 * bind and check order through BindMetadataResponse and MetadataResponseCheck, but treats a 400
 * answer as reachable. The constructors only store their arguments, so all work happens in Invoke
 * and in the asyncs it returns.
 */
namespace Vallavan.Prism.BcService;

using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BcAuthentication;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using EndpointFailure = System.Tuple<BcServiceInfo.ServiceEndPoint, BcServiceClient.ServiceError>;

public static partial class BcServiceClient
{
    /// <summary>
    /// Maps the response of an endpoint request to the failure it stands for, if any.
    /// </summary>
    internal sealed partial class EndpointResponseCheck : FSharpFunc<StringResponse, FSharpAsync<FSharpOption<EndpointFailure>>>
    {
        /// <summary>
        /// Receives the finished response once the bound request completes, and picks the failure
        /// for the endpoint field that this partial class uses.
        /// </summary>
        public override FSharpAsync<FSharpOption<EndpointFailure>> Invoke(StringResponse resp)
        {
            FSharpOption<EndpointFailure> failure;
            // Only the three failure shapes produce Some; any other StringResponse case falls to
            // the default branch and counts as a pass.
            switch (resp)
            {
                case StringResponse.HttpFailure httpFailure:
                    HttpResponseMessage response = httpFailure.item;
                    // The reason phrase from the server is carried into every HTTP error, so
                    // callers see text such as "Unauthorized" next to the classified error.
                    switch (response.StatusCode)
                    {
                        // A 401 is reported as an authentication problem rather than a plain HTTP
                        // error, so callers can tell bad credentials apart from other rejections.
                        case HttpStatusCode.Unauthorized:
                            failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(endpoint, ServiceError.NewAuthenticationError(response.ReasonPhrase)));
                            break;
                        case HttpStatusCode.NotFound:
                            failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(endpoint, ServiceError.NewNotFound(response.ReasonPhrase)));
                            break;
                        // Any status not matched above, for example a 500, becomes HttpError(500,
                        // reason phrase) with the status code kept.
                        default:
                            failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(endpoint, ServiceError.NewHttpError(response.StatusCode, response.ReasonPhrase)));
                            break;
                    }
                    break;
                // A connection failure keeps only the exception message, not the exception itself.
                case StringResponse.ConnectionFailure connectionFailure:
                    HttpRequestException connectionError = connectionFailure.item;
                    failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(endpoint, ServiceError.NewConnectionError(connectionError.Message)));
                    break;
                // A timeout arrives as a TaskCanceledException, and only its message is kept in
                // the Timeout error.
                case StringResponse.TimeoutFailure timeoutFailure:
                    TaskCanceledException timeout = timeoutFailure.item;
                    failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(endpoint, ServiceError.NewTimeout(timeout.Message)));
                    break;
                // A null FSharpOption is F#'s None, the value meaning the endpoint passed.
                default:
                    failure = null;
                    break;
            }

            // The verdict is returned as an async that completes at once with the chosen option;
            // no further I/O happens here.
            return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnEndpointCheck(failure));
        }
    }

    /// <summary>
    /// Binds a pending response to EndpointResponseCheck so that the check runs with the result
    /// once the request completes.
    /// </summary>
    [Serializable]
    internal sealed class BindEndpointResponse : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        /// <summary>
        /// Passed on to EndpointResponseCheck, so the endpoint named in any failure is the one
        /// given here.
        /// </summary>
        public BcServiceInfo.ServiceEndPoint endpoint;

        /// <summary>
        /// The request still to be awaited; it is started only when Invoke binds it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<StringResponse> computation;

        [DebuggerNonUserCode]
        internal BindEndpointResponse(BcServiceInfo.ServiceEndPoint endpoint, FSharpAsync<StringResponse> computation)
        {
            this.endpoint = endpoint;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            // Bind runs the computation on the activation's continuation, then feeds its
            // StringResponse to a fresh EndpointResponseCheck.
            return AsyncPrimitives.Bind<FSharpOption<EndpointFailure>, StringResponse>(ctxt, computation, new EndpointResponseCheck(endpoint));
        }
    }

    /// <summary>
    /// Starting point for checking one endpoint at one URL: it issues the request and attaches the
    /// general response check.
    /// </summary>
    [Serializable]
    internal sealed class RequestEndpoint : FSharpFunc<Unit, FSharpAsync<FSharpOption<EndpointFailure>>>
    {
        /// <summary>
        /// The Context that owns GetStringAsync; the request goes through it rather than calling
        /// the HttpClient directly.
        /// </summary>
        public Context @this;
        public BcServiceInfo.ServiceEndPoint endpoint;
        public HttpClient client;
        public Uri url;

        [DebuggerNonUserCode]
        internal RequestEndpoint(Context @this, BcServiceInfo.ServiceEndPoint endpoint, HttpClient client, Uri url)
        {
            this.@this = @this;
            this.endpoint = endpoint;
            this.client = client;
            this.url = url;
        }

        /// <summary>
        /// Takes unit, so the work is delayed until the function is invoked, and each call builds a
        /// new request.
        /// </summary>
        public override FSharpAsync<FSharpOption<EndpointFailure>> Invoke(Unit unitVar)
        {
            // Obtains the async response for the URL; its outcome is classified later by
            // EndpointResponseCheck.
            FSharpAsync<StringResponse> request = this.@this.GetStringAsync(client, url);
            return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new BindEndpointResponse(endpoint, request));
        }
    }

    /// <summary>
    /// Runs the standard endpoint check against the companies URL of the given service info.
    /// </summary>
    [Serializable]
    internal sealed class RequestCompaniesEndpoint : FSharpFunc<Unit, FSharpAsync<FSharpOption<EndpointFailure>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Context @this;
        public BcServiceInfo.ServiceInfo serviceInfo;
        public HttpClient client;

        [DebuggerNonUserCode]
        internal RequestCompaniesEndpoint(Context @this, BcServiceInfo.ServiceInfo serviceInfo, HttpClient client)
        {
            this.@this = @this;
            this.serviceInfo = serviceInfo;
            this.client = client;
        }

        public override FSharpAsync<FSharpOption<EndpointFailure>> Invoke(Unit unitVar)
        {
            // The companies URL is reported under the ODataServices endpoint, so a failure here
            // names that endpoint rather than a separate companies one.
            return CheckEndpoint(this.@this, BcServiceInfo.ServiceEndPoint.ODataServices, client, serviceInfo.CompaniesUrl);
        }
    }

    /// <summary>
    /// Completes the caller's async with a stored, already decided metadata result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataCheck : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        public FSharpOption<EndpointFailure> metadataCheck;

        [DebuggerNonUserCode]
        internal ReturnMetadataCheck(FSharpOption<EndpointFailure> metadataCheck)
        {
            this.metadataCheck = metadataCheck;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, metadataCheck);
        }
    }

    /// <summary>
    /// Completes with the pass value (None) when the metadata response is none of the handled
    /// failure shapes.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataSuccess : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<EndpointFailure> value;

        [DebuggerNonUserCode]
        internal ReturnMetadataSuccess(FSharpOption<EndpointFailure> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Completes with None when the metadata request got a 400, since that answer still shows the
    /// service is reachable.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataBadRequest : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<EndpointFailure> value;

        [DebuggerNonUserCode]
        internal ReturnMetadataBadRequest(FSharpOption<EndpointFailure> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Completes with the Some HttpError chosen for a metadata status other than 400.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataHttpError : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<EndpointFailure> value;

        [DebuggerNonUserCode]
        internal ReturnMetadataHttpError(FSharpOption<EndpointFailure> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Completes with the Some Timeout failure built from a timed out metadata request.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataTimeout : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<EndpointFailure> value;

        [DebuggerNonUserCode]
        internal ReturnMetadataTimeout(FSharpOption<EndpointFailure> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Completes with the Some ConnectionError failure built when the metadata request could not
    /// connect.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataConnectionError : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<EndpointFailure> value;

        [DebuggerNonUserCode]
        internal ReturnMetadataConnectionError(FSharpOption<EndpointFailure> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Maps the metadata response to a failure; a bad request still counts as reachable.
    /// </summary>
    [Serializable]
    internal sealed class MetadataResponseCheck : FSharpFunc<StringResponse, FSharpAsync<FSharpOption<EndpointFailure>>>
    {
        /// <summary>
        /// Endpoint named in each failure this check builds.
        /// </summary>
        public BcServiceInfo.ServiceEndPoint ep;

        [DebuggerNonUserCode]
        internal MetadataResponseCheck(BcServiceInfo.ServiceEndPoint ep)
        {
            this.ep = ep;
        }

        /// <summary>
        /// Each branch returns at once through its own completion class; the failure value stored
        /// in it is what the caller receives.
        /// </summary>
        public override FSharpAsync<FSharpOption<EndpointFailure>> Invoke(StringResponse result)
        {
            FSharpOption<EndpointFailure> failure;
            switch (result)
            {
                case StringResponse.HttpFailure httpFailure:
                    HttpResponseMessage response = httpFailure.item;
                    // A 400 counts as success here: the service answered, so the request reached
                    // it.
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        failure = null;
                        return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataBadRequest(failure));
                    }

                    // Unlike the general check, 401 and 404 are not singled out here; a 401, for
                    // example, becomes HttpError(Unauthorized, reason phrase).
                    failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(ep, ServiceError.NewHttpError(response.StatusCode, response.ReasonPhrase)));
                    return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataHttpError(failure));
                // Timeouts and connection failures are classified the same way as in
                // EndpointResponseCheck, with only the exception message kept.
                case StringResponse.TimeoutFailure timeoutFailure:
                    TaskCanceledException timeout = timeoutFailure.item;
                    failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(ep, ServiceError.NewTimeout(timeout.Message)));
                    return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataTimeout(failure));
                case StringResponse.ConnectionFailure connectionFailure:
                    HttpRequestException connectionError = connectionFailure.item;
                    failure = FSharpOption<EndpointFailure>.Some(new EndpointFailure(ep, ServiceError.NewConnectionError(connectionError.Message)));
                    return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataConnectionError(failure));
                // Any other response shape is treated as the metadata endpoint passing.
                default:
                    failure = null;
                    return AsyncPrimitives.MakeAsync<FSharpOption<EndpointFailure>>(new ReturnMetadataSuccess(failure));
            }
        }
    }

    /// <summary>
    /// Binds a pending metadata response to MetadataResponseCheck, the counterpart of
    /// BindEndpointResponse for the metadata path.
    /// </summary>
    [Serializable]
    internal sealed class BindMetadataResponse : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        public BcServiceInfo.ServiceEndPoint ep;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<StringResponse> computation;

        [DebuggerNonUserCode]
        internal BindMetadataResponse(BcServiceInfo.ServiceEndPoint ep, FSharpAsync<StringResponse> computation)
        {
            this.ep = ep;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            // The response is handed to MetadataResponseCheck, so 400 answers pass instead of
            // being reported.
            return AsyncPrimitives.Bind<FSharpOption<EndpointFailure>, StringResponse>(ctxt, computation, new MetadataResponseCheck(ep));
        }
    }

    /// <summary>
    /// Completes the caller's async with a stored metadata check result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnMetadataCheckResult : FSharpFunc<AsyncActivation<FSharpOption<EndpointFailure>>, AsyncReturn>
    {
        public FSharpOption<EndpointFailure> metadataCheck;

        [DebuggerNonUserCode]
        internal ReturnMetadataCheckResult(FSharpOption<EndpointFailure> metadataCheck)
        {
            this.metadataCheck = metadataCheck;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<EndpointFailure>> ctxt)
        {
            return AsyncActivation<FSharpOption<EndpointFailure>>.Success(ctxt, metadataCheck);
        }
    }

    [Serializable]
    internal sealed partial class ContinueAfterMetadataCheck : FSharpFunc<FSharpOption<EndpointFailure>, FSharpAsync<FSharpOption<EndpointFailure>>>
    {
        /// <summary>
        /// Holds the Context, service info, client and endpoint to carry on from the option the
        /// metadata check produced.
        /// </summary>
        public Context @this;
        public BcServiceInfo.ServiceInfo serviceInfo;
        public HttpClient client;
        public BcServiceInfo.ServiceEndPoint ep;
    }
}
