using CommandLineDefinitions;
using Serilog;
using Serilog.Events;

namespace Vallavan.PrismCmd
{
    public static class Program
    {
        /// <summary>
        /// Logs to the console (standard error, so that reports on standard output stay clean),
        /// parses the arguments with the root command and returns its exit code.
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Information()
                .WriteTo.Console(standardErrorFromLevel: LogEventLevel.Verbose)
                .CreateLogger();
            try
            {
                return await RootCommandRegistry.RootCommand.Parse(args).InvokeAsync();
            }
            finally
            {
                await Log.CloseAndFlushAsync();
            }
        }
    }
}
