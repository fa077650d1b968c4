/*
 * Runs a batch of not yet started tasks from a coroutine, one task per step, so a caller that
 * yields a frame per step spreads the batch over several frames; the enumerator ends once every
 * task has ended, and onComplete runs once at the end. timeout is not read (every caller passes
 * -1). IEnumeratorManager.TileTask is the same helper under the name the scene scan uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App.Core
{
    public static class TaskRunner
    {
        public static IEnumerator RunAll(IEnumerable<Task> tasks, Action onComplete = null, int timeout = -1)
        {
            foreach (Task task in new List<Task>(tasks))
            {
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
