/*
 * Delegates for a worker's outcome: one without data, one carrying an exception.
 */
using System;

namespace TelecontrolCore.Data.Worker
{
    internal delegate void WorkerSucceededEventHandler();
    internal delegate void WorkerExceptionEventHandler(Exception exception);
}
