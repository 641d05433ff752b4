using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

// What the code graph's server side takes from its surroundings: settings from the environment,
// the java runtime's options, folders removed with retries, and free local ports.
namespace Vallavan.Basis
{
    public static class EnvironmentVariables
    {
        /// <summary>PRISM_AL_DELETE_TEMP_GRAPH_FILES: the graph server's files are deleted when it
        /// stops unless this is "false" or "0".</summary>
        public static bool DeleteTempGraphServerFiles =>
            Environment.GetEnvironmentVariable("PRISM_AL_DELETE_TEMP_GRAPH_FILES") is not ("false" or "False" or "0");
    }

    /// <summary>Options for a java runtime that runs a graph server program (heap size etc.).</summary>
    public sealed class JavaRuntimeSettings
    {
        public JavaRuntimeSettings(FSharpList<string> jvmArguments)
        {
            JvmArguments = jvmArguments;
        }

        public FSharpList<string> JvmArguments { get; }
    }

    public static class IOExtensions
    {
        /// <summary>Deletes a folder (a missing one is fine), retrying while files in it are still
        /// held (a process that just ended), waiting retryDelay (200 ms) between tries.</summary>
        public static FSharpAsync<Unit> deleteDirectoryAsync(string path, bool recursive, uint retries, FSharpOption<TimeSpan> retryDelay, FSharpOption<ILogger> logger) =>
            FSharpAsync.AwaitTask(DeleteDirectoryTask(path, recursive, retries, retryDelay == null ? TimeSpan.FromMilliseconds(200) : retryDelay.Value, logger));

        static async Task DeleteDirectoryTask(string path, bool recursive, uint retries, TimeSpan retryDelay, FSharpOption<ILogger> logger)
        {
            for (uint attempt = 0; ; attempt++)
            {
                try
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, recursive);
                    }
                    return;
                }
                catch (Exception ex) when (attempt < retries && ex is IOException or UnauthorizedAccessException)
                {
                    logger?.Value.Debug(ex, "Retrying to delete {Path}", path);
                    await Task.Delay(retryDelay);
                }
            }
        }
    }
}

namespace Vallavan.Net
{
    /// <summary>A TCP port number.</summary>
    public sealed class PortNumber : IEquatable<PortNumber>
    {
        private PortNumber(uint item)
        {
            Item = item;
        }

        public uint Item { get; }

        public static PortNumber NewPortNumber(uint item) => new PortNumber(item);

        public bool Equals(PortNumber other) => other != null && other.Item == Item;
        public override bool Equals(object obj) => Equals(obj as PortNumber);
        public override int GetHashCode() => (int)Item;
        public override string ToString() => Item.ToString();
    }

    public static class Network
    {
        /// <summary>Whether a listener can be bound to the port on the loopback address now.</summary>
        public static bool isPortFree(int port, IPAddress address)
        {
            var listener = new TcpListener(address ?? IPAddress.Loopback, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>The first port of the range that is free (on the address, loopback when null).</summary>
        public static FSharpOption<int> tryFindFreePortInRange(IEnumerable<int> ports, IPAddress address)
        {
            foreach (int port in ports)
            {
                if (isPortFree(port, address))
                {
                    return FSharpOption<int>.Some(port);
                }
            }
            return null;
        }

        /// <summary>A free port among the dynamic ports (49152-65535), tried at random up to 100 times.</summary>
        public static FSharpOption<int> tryFindRandomFreePort(Random random)
        {
            for (int i = 0; i < 100; i++)
            {
                int port = random.Next(49152, 65536);
                if (isPortFree(port, null))
                {
                    return FSharpOption<int>.Some(port);
                }
            }
            return null;
        }
    }
}

namespace Vallavan.Basis
{
    /// <summary>Query parameters added to a URI.</summary>
    public static class UrisModule
    {
        /// <summary>The URI with name=value added to its query.</summary>
        public static Uri op_AmpEquals(Uri uri, string name, object value)
        {
            var builder = new UriBuilder(uri);
            string pair = Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            builder.Query = string.IsNullOrEmpty(builder.Query) ? pair : builder.Query.TrimStart('?') + "&" + pair;
            return builder.Uri;
        }

        /// <summary>The URI with name=value added to its query for each value.</summary>
        public static Uri op_AmpAmpEquals(Uri uri, string name, FSharpList<Uri> values)
        {
            foreach (Uri value in values)
            {
                uri = op_AmpEquals(uri, name, value.OriginalString);
            }
            return uri;
        }
    }

    /// <summary>Matches on JSON elements: a property of an object, an Int32 number.</summary>
    public static class JsonActivePatterns
    {
        public static FSharpValueOption<System.Text.Json.JsonElement> TryProperty(string name, System.Text.Json.JsonElement element) =>
            element.ValueKind == System.Text.Json.JsonValueKind.Object && element.TryGetProperty(name, out var value)
                ? FSharpValueOption<System.Text.Json.JsonElement>.NewValueSome(value)
                : FSharpValueOption<System.Text.Json.JsonElement>.ValueNone;

        public static FSharpValueOption<int> TryInt32(System.Text.Json.JsonElement element) =>
            element.ValueKind == System.Text.Json.JsonValueKind.Number && element.TryGetInt32(out int value)
                ? FSharpValueOption<int>.NewValueSome(value)
                : FSharpValueOption<int>.ValueNone;
    }
}
