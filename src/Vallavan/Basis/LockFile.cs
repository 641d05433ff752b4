using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis
{
  [RequireQualifiedAccess]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class LockFile
  {
    public static IDisposable aquire(String path)
    {
      try
      {
        // FileShare.None makes any second open fail while this stream lives, and DeleteOnClose
        // removes the file when the caller disposes it.
        return new FileStream(
          path,
          new FileStreamOptions()
          {
            Mode = FileMode.OpenOrCreate,
            Access = FileAccess.ReadWrite,
            Options = FileOptions.DeleteOnClose,
            Share = FileShare.None
          }
        );
      }
      catch (Exception ex)
      {
        switch (ex)
        {
          // Only a sharing violation (Windows' HResult, or EWOULDBLOCK 11 on Linux) becomes
          // FileLockedException; every other failure is rethrown unchanged with its original stack.
          case IOException ioEx when ioEx.HResult == -2147024864 || ioEx.HResult == 11:
            throw new FileLockedException(ioEx.Message, ioEx);
          default:
            throw;
        }
      }
    }
  }
}
