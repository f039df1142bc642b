/*
 * An Exception subtype that carries a message and an optional inner exception, and whose Dispose
 * runs the empty virtual Dispose(bool) hook and then suppresses finalization.
 */
using System;
using System.Diagnostics;

public class ModuleException : Exception, IDisposable
{
    public ModuleException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public ModuleException(string message)
        : base(message)
    {
    }

    public ModuleException()
    {
    }

    public void SetErrorCode(int code)
    {
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    [DebuggerStepThrough]
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
