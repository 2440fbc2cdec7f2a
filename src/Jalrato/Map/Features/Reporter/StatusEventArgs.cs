using System;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Progress of a send: message, stage and percentage.
    /// </summary>
    public class SendStatusEventArgs : EventArgs
    {
        public SendStatusEventArgs(string message, SendStatus status, short progress)
        {
            Message = message;
            Status = status;
            Progress = progress;
        }

        public string Message { get; private set; }
        public SendStatus Status { get; private set; }
        public short Progress { get; private set; }
    }

    /// <summary>
    /// Progress of a check for a solution: message, stage and percentage.
    /// </summary>
    public class CheckStatusEventArgs : EventArgs
    {
        public CheckStatusEventArgs(string message, CheckStatus status, short progress)
        {
            Message = message;
            Status = status;
            Progress = progress;
        }

        public string Message { get; private set; }
        public CheckStatus Status { get; private set; }
        public short Progress { get; private set; }
    }

    /// <summary>
    /// Progress of a diagnostics collection: message, stage and percentage.
    /// </summary>
    public class CollectingDiagnosticsStatusEventArgs : EventArgs
    {
        public CollectingDiagnosticsStatusEventArgs(string message, CollectingDiagnosticsStatus status, int progress)
        {
            Message = message;
            Status = status;
            Progress = progress;
        }

        public string Message { get; private set; }
        public CollectingDiagnosticsStatus Status { get; private set; }
        public int Progress { get; private set; }
    }

    /// <summary>
    /// Raised when the user sends: carries the callback that shows the send's progress.
    /// </summary>
    public class SendEventArgs : EventArgs
    {
        public SendEventArgs(EventHandler<SendStatusEventArgs> statusCallback)
        {
            StatusCallback = statusCallback;
        }

        public EventHandler<SendStatusEventArgs> StatusCallback { get; private set; }
    }

    /// <summary>
    /// Raised to check for a solution: carries the callback that shows the check's progress.
    /// </summary>
    public class CheckEventArgs : EventArgs
    {
        public CheckEventArgs(EventHandler<CheckStatusEventArgs> statusCallback)
        {
            StatusCallback = statusCallback;
        }

        public EventHandler<CheckStatusEventArgs> StatusCallback { get; private set; }
    }

    /// <summary>
    /// Raised to collect more diagnostics: carries the callback the collector reports to (may be
    /// null).
    /// </summary>
    public class CollectingDiagnosticsEventArgs : EventArgs
    {
        public CollectingDiagnosticsEventArgs(EventHandler<CollectingDiagnosticsStatusEventArgs> collectingDataEventHandler)
        {
            CollectingDataEventHandler = collectingDataEventHandler;
        }

        public EventHandler<CollectingDiagnosticsStatusEventArgs> CollectingDataEventHandler { get; private set; }
    }
}
