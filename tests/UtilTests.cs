/*
 * Tests the thread pool and the symmetric coder from the shared utility library. A small pool
 * subclass records each processed item and the managed thread that handled it. The pool tests post
 * work through that subclass, poll until every item is recorded or a time limit passes, then shut
 * the pool down and compare the results. The coder test checks the encoded length, a round trip
 * with the same key, and a failed decode with a different key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using com.Dorravo.Leams.Util;
using Xunit;

namespace Leams.Tests
{
    public class UtilTests
    {
        /// <summary>
        /// Pool subclass whose workers record each item they process and the thread that ran it.
        /// </summary>
        class CountingPool : MyThreadPool
        {
            public readonly List<int> Done = new List<int>();
            public readonly HashSet<int> Threads = new HashSet<int>();

            readonly int _sleep;

            /// <summary>
            /// The pause defaults to 100 ms per item; passing 0 makes workers finish items as fast
            /// as they can.
            /// </summary>
            public CountingPool(int sleep = 100) : base(1, 4, 1, 2, 1000, 50, 1000) { _sleep = sleep; }

            /// <summary>
            /// Makes the pool's protected Dispatch callable from the tests.
            /// </summary>
            public void Post(object data) { Dispatch(data); }

            /// <summary>
            /// The pool builds its workers through this override, so every worker can reach this
            /// instance's lists and pause.
            /// </summary>
            protected override MyWorkerThread CreateWorkerThread(ManualResetEvent messageReceivedEvent, MyThreadPool pool)
            {
                return new Worker(messageReceivedEvent, pool, this);
            }

            class Worker : MyWorkerThread
            {
                CountingPool _owner;
                public Worker(ManualResetEvent e, MyThreadPool pool, CountingPool owner) : base(e, pool) { _owner = owner; }
                protected override void ProcessWorkItem(object workItem)
                {
                    Thread.Sleep(_owner._sleep);
                    // Workers run in parallel and List and HashSet are not thread-safe, so both
                    // updates happen under the owner's lock.
                    lock (_owner) { _owner.Done.Add((int)workItem); _owner.Threads.Add(Thread.CurrentThread.ManagedThreadId); }
                }
            }
        }

        [Fact]
        public void ThreadPoolDispatchesEveryItemToWorkersAndShutsDown()
        {
            CountingPool pool = new CountingPool();
            pool.Start();
            for (int i = 0; i < 8; i++)
            {
                pool.Post(i);
            }
            // Waits at most 100 × 50 ms = 5 s for all eight items.
            for (int n = 0; n < 100 && pool.Done.Count < 8; n++)
            {
                Thread.Sleep(50);
            }
            pool.WaitForShutdownToComplete(5000, true);

            Assert.Equal(Enumerable.Range(0, 8), pool.Done.OrderBy(i => i));
            // Eight items taking 100 ms each are slow enough that more than one worker thread
            // should take part.
            Assert.True(pool.Threads.Count > 1);
            Assert.True(pool.IsShutdown());
        }

        [Fact]
        public void ItemsDispatchedWhileThePoolTakesOthersAreAllProcessed()
        {
            // No pause, so the items go through in quick succession while more are still being
            // posted.
            CountingPool pool = new CountingPool(0);
            pool.Start();
            // The posts come from a thread other than the test's own.
            Thread caller = new Thread(() =>
            {
                for (int i = 0; i < 20000; i++)
                {
                    pool.Post(i);
                }
            });
            caller.Start();
            caller.Join();
            // Allows up to 600 × 50 ms = 30 s for 20000 items.
            for (int n = 0; n < 600 && pool.Done.Count < 20000; n++)
            {
                Thread.Sleep(50);
            }
            pool.WaitForShutdownToComplete(5000, true);

            Assert.Equal(Enumerable.Range(0, 20000), pool.Done.OrderBy(i => i));
        }

        [Fact]
        public void EncodeDecodeRoundTripsOnlyWithTheSameKey()
        {
            byte[] key = Encoding.ASCII.GetBytes("192.168.1.10");
            byte[] message = Encoding.UTF8.GetBytes("card 12345678 authentication");
            EncodeDecode coder = new EncodeDecode(key, key.Length);

            // A call with a null output buffer returns the size the encoded result needs.
            byte[] encoded = new byte[coder.Encode(message, message.Length, null, 0)];
            int encodedLen = coder.Encode(message, message.Length, encoded, encoded.Length);
            // The 28-byte message comes back as 33 encoded bytes.
            Assert.Equal(33, encodedLen);
            Assert.NotEqual(message, encoded.Take(message.Length).ToArray());

            byte[] decoded = new byte[encodedLen];
            int decodedLen = coder.Decode(encoded, encodedLen, decoded, decoded.Length);
            Assert.Equal(message, decoded.Take(decodedLen).ToArray());

            byte[] other = Encoding.ASCII.GetBytes("192.168.1.11");
            byte[] wrong = new byte[encodedLen];
            // A key differing only in its last character must not give back the original message.
            new EncodeDecode(other, other.Length).Decode(encoded, encodedLen, wrong, wrong.Length);
            Assert.NotEqual(message, wrong.Take(decodedLen).ToArray());
        }
    }
}
