/*
 * Runs queued actions one at a time on a single thread that the constructor starts. ExecuteAsync
 * wraps an action in an unstarted SchedulerTask, enqueues it under _syncRoot and awaits it. On
 * each pass, the loop dequeues at most one task, runs it synchronously and sleeps 1 ms. A failing
 * task is logged as a warning, raised through ErrorOccured, and rethrown to the caller awaiting
 * it. Dispose aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using Item.Ralvitia.ObjectService;
using Item.Ralvitia.ObjectService.Logger;
using LanriRen.AFW.Core.Logging;

namespace item.FenriVo.Interop
{
  internal class SchedulerThread : IDisposable
  {
    internal const int SleepTime = 20;

    public bool IsSuspended 
    {
      get
      {
        // The property is true once SuspendRequested is set, before the thread has actually
        // stopped.
        return (_schedulerThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0;
      }

      set
      {
        if (value)
          _schedulerThread.Suspend();
        else
          _schedulerThread.Resume();
      }
    }

    public event Action<ObjectService, LogMessageEventArgs> ErrorOccured;

    private AfwLogger _logger;

    /// <summary>
    /// FIFO queue; every Enqueue and Dequeue happens under _syncRoot.
    /// </summary>
    private Queue<Task> _pendingActions = new Queue<Task>();
    private object _syncRoot = new object();

    private Thread _schedulerThread;

    internal SchedulerThread()
    {
      _logger = AfwLogger.Create("Scheduler");

      _schedulerThread = new Thread(ProcessSchedulerLoop);
      _schedulerThread.Start();
    }

    ~SchedulerThread()
    {
      Dispose(false);
      GC.SuppressFinalize(this);
    }

    private void ProcessSchedulerLoop()
    {
      // Any exception that leaves the loop, including the abort from Dispose, ends the thread
      // without being reported.
      try
      {
        while (true)
        {
          ExecutePendingAction();

          // The 1 ms pause happens after every pass, so an empty queue is polled again and again.
          Thread.Sleep(1);
        }
      }
      catch (Exception)
      { }
    }

    private bool ExecutePendingAction()
    {
      var pendingAction = GetPendingAction();
      if (pendingAction != null)
      {
        // HandleErrors starts awaiting the task before it runs; once Execute completes it, the
        // continuation logs any exception and raises ErrorOccured.
        HandleErrors(pendingAction);

        Execute(pendingAction);
      }

      return (pendingAction != null);
    }


    private Task GetPendingAction()
    {
      lock (_syncRoot)
      {
        if (_pendingActions.Count > 0)
          return _pendingActions.Dequeue();
      }

      return null;
    }

    private void PostExecutionResult(SchedulerTask task, Stopwatch watch)
    {
      var message = string.Format("Aufruf {0}: {1} ms", task.Description, watch.ElapsedMilliseconds);
      _logger.LogDebug("Aufruf " + task.Description, watch.ElapsedMilliseconds + " ms");
    }

    private void Execute(Task task, bool measured = false)
    {
      // The task runs on this thread, so queued actions never overlap; an exception is stored in
      // the task rather than thrown here.
      task.RunSynchronously();
    }

    private async Task HandleErrors(Task executedAction)
    {
      try
      {
        await executedAction;
      }
      catch (Exception ex)
      {
        OnErrorOccured(ex);
        _logger.LogWarning(ex);
      }
    }

    private void OnErrorOccured(Exception ex)
    {
      // The sender is null, and the exception is reported as a user-visible error with code 0.
      if(ErrorOccured != null)
        ErrorOccured(null, 
          new LogMessageEventArgs
          {
            Message = ex.Message,
            ReportToUser = true,
            ErrorCode = 0,
            EventType = LogType.Error,
            Exception = ex
          });
    }
   
    public async Task ExecuteAsync(Action action)
    {
      // The description reads Type.Method(); action.Target is null for a static method, so the
      // declaring type is used there.
      var actionTask = new SchedulerTask(action, string.Format("{0}.{1}()", action.Target != null ? action.Target.GetType().Name : action.Method.DeclaringType.Name, action.Method.Name));

      lock (_syncRoot)
        _pendingActions.Enqueue(actionTask);

      // This completes once the scheduler thread has run the action, and rethrows any exception
      // the action raised.
      await actionTask;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    protected virtual void Dispose(bool isDisposing)
    {
      if (_schedulerThread != null)
      {
        // Abort raises ThreadAbortException inside the loop, which ends the thread.
        _schedulerThread.Abort();
        _schedulerThread = null;  
      }
    }

  }
}
