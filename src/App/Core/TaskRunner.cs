/*
 * Runs a batch of not yet started tasks from a coroutine, one task per step, so a caller that
 * yields a frame per step spreads the batch over several frames; the enumerator ends once every
 * task has ended, or early once timeout milliseconds have passed when timeout is not -1, and
 * onComplete runs once at the end. IEnumeratorManager.TileTask is the same helper under the name
 * the scene scan uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace App.Core
{
    public static class TaskRunner
    {
        public static IEnumerator RunAll(IEnumerable<Task> tasks, Action onComplete = null, int timeout = -1)
        {
            Stopwatch watch = Stopwatch.StartNew();
            foreach (Task task in new List<Task>(tasks))
            {
                if (timeout >= 0 && watch.ElapsedMilliseconds >= timeout)
                {
                    break;
                }
                if (task.Status == TaskStatus.Created)
                {
                    task.RunSynchronously();
                }
                yield return null;
            }
            onComplete?.Invoke();
        }
    }

    public static class IEnumeratorManager
    {
        public static IEnumerator TileTask(List<Task> tasks, Action onComplete = null, int timeout = -1)
        {
            return TaskRunner.RunAll(tasks, onComplete, timeout);
        }
    }
}
