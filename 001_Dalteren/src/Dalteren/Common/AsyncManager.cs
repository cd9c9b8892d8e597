/*
 * Runs caller-supplied work off the calling thread: a list of actions one after another, the same
 * list at once, or one action after a timer delay. Series and Paralel each start one outer task
 * and report through a callback that gets the exception, or null when nothing failed.
 * RunTaskBackground only logs failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Timers;

namespace Dalteren.Common
{
    public class AsyncManager
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(AsyncManager));

        /// <summary>
        /// Execute task in the background. Callback will notification value especially exception.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="callback"></param>
        public static void Series(List<Action> list, Action<Exception> callback)
        {
            Task.Factory.StartNew(() =>
            {
                // Pool threads are reused and a thread's Name can be set only once, so it is named
                // only while still unnamed.
                if (System.Threading.Thread.CurrentThread.Name == null)
                    System.Threading.Thread.CurrentThread.Name = "AsyncTask1";
                Exception exp = null;
                while (list != null && list.Count > 0)
                {
                    // Consumes the caller's list from the front: for [A, B, C] with B throwing, A
                    // runs, B fails, C stays in the list and the callback gets B's exception.
                    Action act = list[0];
                    list.Remove(act);
                    try
                    {
                        // Running the action as its own task and waiting means its exception
                        // arrives wrapped in an AggregateException, unwrapped below.
                        Task.Factory.StartNew(act).Wait();
                    }
                    catch (AggregateException ex)
                    {
                        foreach (var inner in ex.InnerExceptions)
                        {
                            LOG.Error(inner);
                            // All inner exceptions are logged, but only the last reaches the
                            // callback.
                            exp = inner;
                        }
                        break;

                    }
                    catch (Exception e)
                    {
                        LOG.Error(e);
                        exp = e;
                        break;
                    }
                }
                // Runs on the worker thread, not the caller's.
                callback(exp);
            }
            );
        }
        public static void Paralel(List<Action> list, Action<Exception> callback)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            Task.Factory.StartNew(() =>
            {
                Exception exp = null;
                try
                {
                    var _options = new ParallelOptions()
                    {
                        MaxDegreeOfParallelism = 10,
                        CancellationToken = cts.Token
                    };
                    // ToArray copies the list, so unlike Series the caller's list is left
                    // unchanged; every action runs, up to 10 at once, and failures are gathered
                    // into one AggregateException.
                    Parallel.Invoke(_options, list.ToArray());
                }
                catch (AggregateException ex)
                {
                    foreach (var inner in ex.InnerExceptions)
                    {
                        LOG.Error(inner);
                        exp = inner;
                        cts.Cancel();
                    }
                }
                callback(exp);
            }
          );
        }
        /// <summary>
        /// Execute task in the background
        /// </summary>
        /// <param name="dowork"></param>
        public static void RunTaskBackground(Action dowork)
        {
            RunTaskBackground(10,dowork);
        }
        /// <summary>
        /// Execute task in the background
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="dowork"></param>
        public static void RunTaskBackground(int delay, Action dowork)
        {
            System.Timers.Timer timer = new System.Timers.Timer(delay);
            timer.Elapsed += (sender, args) =>
            {
                // Elapsed fires on a pool thread and the timer repeats by default, so stopping it
                // first makes the work run once.
                timer.Stop();
                if (System.Threading.Thread.CurrentThread.Name == null)
                    System.Threading.Thread.CurrentThread.Name = "AsyncTask2";
                try
                {
                    dowork();
                }
                catch (Exception exp)
                {
                    // Errors are logged and swallowed; the caller gets no signal.
                    LOG.Error(exp);
                }
                //explicit call dispose to release resource
                timer.Dispose();
            };
            timer.Start();
        }
    }
}
