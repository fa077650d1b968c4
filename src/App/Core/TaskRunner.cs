/*
 * Runs a batch of not yet started tasks from a coroutine. RunAll starts every task and then reports
 * one step per frame until all of them have ended, or until timeout milliseconds have passed when
 * timeout is not -1; onComplete runs once at the end. IEnumeratorManager.TileTask is the same
 * helper under the name the scene scan uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace App.Core
{
    public static class TaskRunner
    {
        public static IEnumerator RunAll(IEnumerable<Task> tasks, Action onComplete = null, int timeout = -1)
        {
            List<Task> started = tasks.ToList();
            foreach (Task task in started)
            {
                if (task.Status == TaskStatus.Created)
                {
                    task.Start();
                }
            }
            Stopwatch watch = Stopwatch.StartNew();
            while (!started.All(task => task.IsCompleted) && (timeout < 0 || watch.ElapsedMilliseconds < timeout))
            {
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
