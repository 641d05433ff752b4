using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Serilog;

namespace Vallavan.Basis {
  public static partial class ProcessCapture {
    /// <summary>
    /// Starts the process at once and writes Started, then its output and error lines as they
    /// come, then Exit, and completes the channel. Cancelling kills the process tree and completes
    /// the channel with the cancellation.
    /// </summary>
    public static ChannelReader<ProcessDataLine> StartToChannel(ProcessStartInfo processStartInfo, CancellationToken cancellationToken, ILogger logger) {
      Channel<ProcessDataLine> channel = Channel.CreateUnbounded<ProcessDataLine>(new UnboundedChannelOptions { SingleReader = true });
      ChannelWriter<ProcessDataLine> writer = channel.Writer;
      processStartInfo.RedirectStandardOutput = true;
      processStartInfo.RedirectStandardError = true;
      processStartInfo.UseShellExecute = false;
      Process process = new Process { StartInfo = processStartInfo, EnableRaisingEvents = true };
      process.OutputDataReceived += (_, e) => { if (e.Data != null) writer.TryWrite(ProcessDataLine.NewStandardOutput(e.Data)); };
      process.ErrorDataReceived += (_, e) => { if (e.Data != null) writer.TryWrite(ProcessDataLine.NewStandardError(e.Data)); };
      try {
        process.Start();
      } catch (Exception ex) {
        logger?.Error(ex, "Could not start process {file}.", processStartInfo.FileName);
        process.Dispose();
        writer.TryComplete(ex);
        return channel.Reader;
      }
      writer.TryWrite(ProcessDataLine.NewStarted(process.Id));
      process.BeginOutputReadLine();
      process.BeginErrorReadLine();
      _ = Task.Run(async () => {
        try {
          // Waits for the redirected streams too, so Exit comes after the last line.
          await process.WaitForExitAsync(cancellationToken);
          writer.TryWrite(ProcessDataLine.NewExit(process.ExitCode));
          writer.TryComplete();
        } catch (Exception ex) {
          if (!process.HasExited) {
            try { process.Kill(true); } catch (Exception killError) { logger?.Warning(killError, "Could not kill process {file}.", processStartInfo.FileName); }
          }
          writer.TryComplete(ex);
        } finally {
          process.Dispose();
        }
      });
      return channel.Reader;
    }
  }
}
