/*
 * Collects file system change notifications for one directory and calls a single no-argument
 * callback once a burst of them has settled. Watcher events record each path under its change type
 * and start or restart a 500 ms timer. The timer's handler logs the batch, invokes the callback,
 * clears the record and discards the timer, so the next event begins a new batch. A reader-writer
 * lock guards the path record and timer between the watcher's and the timer's threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using Portals.Static;

namespace Portals.Utils {
  public class Monitor : IDisposable {
    private long _timeOfLastEvent = 0;
    private bool _isProcessing = false;
    /// <summary>
    /// Grouped by change type; each list keeps repeats in arrival order, and the whole dictionary
    /// is emptied after each callback.
    /// </summary>
    private Dictionary<WatcherChangeTypes, List<string>> filePaths;
    private ReaderWriterLockSlim rwlock;
    private System.Timers.Timer processTimer;
    private string watchedPath;
    private FileSystemWatcher watcher;
    /// <summary>
    /// Receives no arguments, so the callback learns only that something changed, not which paths.
    /// </summary>
    private Action OnChange;

    public Monitor(string watchedPath, Action onChange) {
      Log.Debug("Monitor created!");
      this.filePaths = new Dictionary<WatcherChangeTypes, List<string>>();
      this.rwlock = new ReaderWriterLockSlim();
      this.watchedPath = watchedPath;
      this.OnChange = onChange;
      this.InitFileSystemWatcher();
    }

    private void InitFileSystemWatcher() {
      Log.Debug("Monitor init...");
      this.watcher = new FileSystemWatcher();
      this.watcher.Path = this.watchedPath;
      // Only name and attribute changes are watched, so content writes that alter just size or
      // last-write time raise no event.
      this.watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes;
      this.watcher.Changed += new FileSystemEventHandler(Watcher_Change);
      this.watcher.Created += new FileSystemEventHandler(Watcher_Change);
      this.watcher.Deleted += new FileSystemEventHandler(Watcher_Change);
      // RenamedEventArgs derives from FileSystemEventArgs, so one handler serves all four events;
      // for renames FullPath is the new path.
      this.watcher.Renamed += new RenamedEventHandler(Watcher_Change);
      this.watcher.EnableRaisingEvents = true;
    }

    private void Watcher_Change(object sender, FileSystemEventArgs e) {
      try {
        rwlock.EnterWriteLock();

        // Used only in the verbose log; because the field starts at 0, the first event sees the
        // full Unix time.
        long timeFromLastEvent = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - this._timeOfLastEvent;
        this._timeOfLastEvent = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        // Add event to filePaths grouped by ChangeType.
        if (this.filePaths.ContainsKey(e.ChangeType)) {
          this.filePaths[e.ChangeType].Add(e.FullPath);
        } else {
          this.filePaths.Add(e.ChangeType, new List<string> { e.FullPath });
        }

        // If the processQueue timer is null, this is the first event in a new group of events, start the timer.
        if (this.processTimer == null) {
          Log.Debug("New file process, starting timer...");
          this.processTimer = new System.Timers.Timer(500);
          this.processTimer.Elapsed += this.ProcessQueue;
          this.processTimer.Start();
        } else {
          Log.Verbose($"    Subsequent file in same process {timeFromLastEvent}, restarting timer...{e.ChangeType} -> {e.FullPath}");
          // Stopping then starting restarts the full 500 ms countdown. Events at 0, 200 and 400 ms
          // therefore produce one ProcessQueue call at about 900 ms.
          this.processTimer.Stop();
          this.processTimer.Start();
        }
      } catch { Log.Error($"    Failed to process {e.ChangeType}: {e.FullPath}"); } finally { rwlock.ExitWriteLock(); }
    }

    private void ProcessQueue(object sender, ElapsedEventArgs args) {
      // Skips a timer tick that arrives while a batch's callback is still running.
      if (this._isProcessing) { Log.Debug("ProcessQueue called but queue is already processing..."); return; }
      // Taken before the batch is read, so watcher events cannot change it meanwhile and the
      // finally block below always releases a lock that is held.
      this.rwlock.EnterReadLock();
      try {
        int filesCount = this.filePaths.Values.Sum(entry => entry.Count);
        Log.Debug($"Timer elapsed... processing queue, {this.filePaths.Count} changeTypes, {filesCount} events fired.");
        foreach (KeyValuePair<WatcherChangeTypes, List<string>> changes in this.filePaths) {
          Log.Debug($"    {changes.Key} -> {changes.Value.Count} -> {changes.Value.Count - changes.Value.Distinct().Count()} duplicates");
        }

        this._isProcessing = true;
        // Runs while the read lock is held, so new watcher events wait on the write lock until the
        // callback returns.
        this.OnChange?.Invoke();
        this.filePaths.Clear();
      } catch { Log.Error("Failed to process queue..."); } finally {
        // Discarding the timer makes the next watcher event take the null branch and start a fresh
        // batch.
        if (this.processTimer != null) {
          Log.Debug("Queue processed... stopping timer...");
          this.processTimer.Stop();
          this.processTimer.Elapsed -= this.ProcessQueue;
          this.processTimer.Dispose();
          this.processTimer = null;
          this._isProcessing = false;
        }

        this.rwlock.ExitReadLock();
      }
    }

    /// <summary>
    /// While disabled, no events are recorded, though a timer already counting down still fires.
    /// </summary>
    public void SetEnabled(bool value) {
      this.watcher.EnableRaisingEvents = value;
    }

    /// <summary>
    /// The watcher is stopped first so no new events arrive. The pending timer is cleared next, and
    /// the lock is disposed last.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        if (this.watcher != null) {
          this.watcher.EnableRaisingEvents = false;
          this.watcher.Dispose();
          this.watcher = null;
        }

        // A batch still pending would otherwise fire after the lock below is gone.
        if (this.processTimer != null) {
          this.processTimer.Stop();
          this.processTimer.Elapsed -= this.ProcessQueue;
          this.processTimer.Dispose();
          this.processTimer = null;
        }

        if (this.rwlock != null) {
          this.rwlock.Dispose();
          this.rwlock = null;
        }
      }
    }

    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
