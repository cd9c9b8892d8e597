/*
 * Runs lists of actions off the caller's thread and reports the outcome through a callback. It can
 * also run a single action after a timer delay. Series runs the actions one at a time and Paralel
 * runs at most ten at once. Both pass the callback the last error they logged, or null when
 * nothing failed. RunTaskBackground logs and swallows any exception from its action.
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
        static SystemLogger LOG = SystemLogger.getLogger(typeof(AsyncManager));

        public static void Series(List<Action> list, Action<Exception> callback)
        {
            Task.Factory.StartNew(() =>
            {
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Series";
                Exception exp = null;
                while (list != null && list.Count > 0)
                {
                    // The caller's list is consumed from the front. After a failure it holds only
                    // the actions that never started.
                    Action act = list[0];
                    list.Remove(act);
                    try
                    {
                   
                        // Wait rethrows a failure wrapped in AggregateException, which the next
                        // catch unwraps. The break then stops the loop, so no later action runs.
                        Task.Factory.StartNew(act).Wait();
                    }catch(AggregateException e)
                    {
                        foreach (Exception err in e.InnerExceptions)
                        {
                            LOG.Error(err);
                            exp = err;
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
                callback(exp);
            });
          
        }

        public static void Paralel(List<Action> list, Action<Exception> callback)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            Task.Factory.StartNew(() =>
            {
                Exception errs = null;
                try
                {
                    // Invoke returns only once every action has ended, and all their failures
                    // arrive in one AggregateException.
                    Parallel.Invoke(new ParallelOptions() { MaxDegreeOfParallelism = 10, CancellationToken = cts.Token }, list.ToArray());
                }catch(AggregateException e)
                {
                    foreach (Exception err in e.InnerExceptions)
                    {
                        LOG.Error(err);
                        errs = err;
                        cts.Cancel();
                    }
                }
                callback(errs);
            });
        }

        public static void RunTaskBackground(Action dowork)
        {
            RunTaskBackground(10, dowork);
        }

        public static void RunTaskBackground(int delay, Action dowork)
        {
            // The interval is in milliseconds, so the one-argument overload waits 10 ms. The
            // handler stops the timer on its first tick, so dowork runs once.
            System.Timers.Timer timer = new System.Timers.Timer(delay);
            timer.Elapsed += (sender, args) =>
            {
                timer.Stop();
                // Setting Name on a thread that already has one throws, so it is only set on an
                // unnamed thread.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "RunTaskBackground";
                try
                {
                    dowork();
                }catch(Exception e)
                {
                    LOG.Error(e);
                }
                timer.Dispose();
            };
            timer.Start();
        }

    }
}
