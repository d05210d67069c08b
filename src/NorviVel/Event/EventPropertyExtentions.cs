/*
 * Adds LINQ-style operators to IEventProperty sources. Each operator creates a new
 * BehaviourEventProperty, registers a callback on the source through AddOnValueChangeEvent, and
 * assigns the callback's output to the new property's Value. Operators can be chained because each
 * returns another IEventProperty. Any state an operator needs, such as counters, queues or latest
 * values, is captured in that operator's callbacks. The frame and time throttles defer their
 * output through CallLater instead of setting it inside the source callback.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using NorviVel.Extensions;

namespace NorviVel.Event
{
    public static class EventPropertyExtentions
    {


        /// <summary>
        /// Only values for which selector returns true are assigned to the result. Rejected values
        /// are dropped and are not kept for later.
        /// </summary>
        public static IEventProperty<T> Where<T>(this IEventProperty<T> self, Func<T, bool> selector)
        {
            var result = new BehaviourEventProperty<T>();
            self.AddOnValueChangeEvent(value =>
            {
                if (selector(value))
                {
                    result.Value = value;
                }
            });

            return result;
        }

        public static IEventProperty<TResult> Select<T, TResult>(this IEventProperty<T> self, Func<T, TResult> selector)
        {
            var result = new BehaviourEventProperty<TResult>();

            self.AddOnValueChangeEvent(value =>
            {
                result.Value = selector(value);
            });

            return result;
        }

        /// <summary>
        /// Each value from self calls selector and adds a new callback to the property it returns.
        /// Callbacks added for earlier values are never removed, so values from every inner
        /// property obtained so far keep flowing into the result.
        /// </summary>
        public static IEventProperty<TResult> SelectMany<T, TResult>(this IEventProperty<T> self, Func<T, IEventProperty<TResult>> selector)
        {
            var result = new BehaviourEventProperty<TResult>();

            self.AddOnValueChangeEvent(firstValue =>
            {
                selector(firstValue).AddOnValueChangeEvent(secondValue =>
                {
                    result.Value = secondValue;
                });
            });

            return result;
        }

        /// <summary>
        /// Works like the two-argument SelectMany, but projector receives both the outer value that
        /// chose the inner property and each inner value. The outer value is the one captured when
        /// that callback was added.
        /// </summary>
        public static IEventProperty<TResult> SelectMany<TFirst, TSecond, TResult>(this IEventProperty<TFirst> self, Func<TFirst, IEventProperty<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
        {
            var result = new BehaviourEventProperty<TResult>();

            self.AddOnValueChangeEvent(firstValue =>
            {
                selector(firstValue).AddOnValueChangeEvent(secondValue =>
                {
                    result.Value = projector(firstValue, secondValue);
                });
            });

            return result;
        }


        /// <summary>
        /// Runs action before the value is assigned to the result, so the side effect happens
        /// before anything listening to the returned property sees the value.
        /// </summary>
        public static IEventProperty<T> Do<T>(this IEventProperty<T> self, Action<T> action)
        {
            var result = new BehaviourEventProperty<T>();

            self.AddOnValueChangeEvent(value =>
            {
                action(value);
                result.Value = value;
            });

            return result;
        }


        /// <summary>
        /// Pairs values strictly by arrival order, and each value is used in exactly one pair.
        /// Example: if self emits a and b, then second emits x and then y, the result gets (a, x)
        /// and then (b, y). Unmatched values wait in the queues with no limit.
        /// </summary>
        public static IEventProperty<TResult> Zip<TFirst, TSecond, TResult>(this IEventProperty<TFirst> self, IEventProperty<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            var result = new BehaviourEventProperty<TResult>();
            var firstQueue = new Queue<TFirst>();
            var secondQueue = new Queue<TSecond>();

            // Called after every enqueue on either side. It emits at most one pair per call, which
            // is enough because each call adds only one value.
            Action dequeue = () =>
            {
                TFirst f;
                TSecond s;
                if (firstQueue.Count != 0 && secondQueue.Count != 0)
                {
                    f = firstQueue.Dequeue();
                    s = secondQueue.Dequeue();
                }
                else
                {
                    return;
                }
                result.Value = resultSelector(f, s);
            };

            self.AddOnValueChangeEvent(v =>
            {
                firstQueue.Enqueue(v);
                dequeue();
            });

            second.AddOnValueChangeEvent(v =>
            {
                secondQueue.Enqueue(v);
                dequeue();
            });

            return result;
        }

        /// <summary>
        /// Emits nothing until both sources have produced at least one value. After that, a change
        /// on either side emits resultSelector with the latest value from each side. Example: self
        /// 1, second 10 gives (1,10), then self 2 gives (2,10).
        /// </summary>
        public static IEventProperty<TResult> CombineLatest<TFirst, TSecond, TResult>(this IEventProperty<TFirst> self, IEventProperty<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            var result = new BehaviourEventProperty<TResult>();

            TFirst firstLatestValue = default(TFirst);
            // These flags tell "not yet received" apart from a real default value, such as 0 or
            // null, received from a source.
            var isSetFirstValue = false;

            TSecond secondLatestValue = default(TSecond);
            var isSetSecondValue = false;

            Action updateValue = () =>
            {
                if (!isSetFirstValue || !isSetSecondValue)
                {
                    return;
                }
                result.Value = resultSelector(firstLatestValue, secondLatestValue);
            };

            self.AddOnValueChangeEvent(v =>
            {
                firstLatestValue = v;
                isSetFirstValue = true;
                updateValue();
            });

            second.AddOnValueChangeEvent(v =>
            {
                secondLatestValue = v;
                isSetSecondValue = true;
                updateValue();
            });

            return result;
        }


        /// <summary>
        /// Puts self ahead of sources, so its callback is registered first. The concatenated
        /// sequence is an IEnumerable, so the call resolves to the IEnumerable overload below.
        /// </summary>
        public static IEventProperty<T> Merge<T>(this IEventProperty<T> self, params IEventProperty<T>[] sources)
        {
            var iEnumerable = new List<IEventProperty<T>>() { self };
            return Merge(iEnumerable.Concat(sources));
        }

        public static IEventProperty<T> Merge<T>(IEnumerable<IEventProperty<T>> sources)
        {
            // Converts the sequence to an array so the call reaches the params overload, which
            // does the subscribing.
            return Merge(sources.ToArray());
        }

        /// <summary>
        /// Every source writes into the same result, so the result carries whichever source changed
        /// most recently. With an empty array, nothing is subscribed and the result is never
        /// assigned.
        /// </summary>
        public static IEventProperty<T> Merge<T>(params IEventProperty<T>[] sources)
        {
            var result = new BehaviourEventProperty<T>();

            foreach (var s in sources)
            {
                s.AddOnValueChangeEvent(v =>
                {
                    result.Value = v;
                });
            }

            return result;
        }


        /// <summary>
        /// Collects values into a batch and later passes the whole batch to selector as one
        /// read-only view. This reduces a burst of values to one output.
        /// </summary>
        public static IEventProperty<T> ThrottleFrame<T>(this IEventProperty<T> self, Func<ReadOnlyCollection<T>, T> selector, int frame = 1)
        {
            var result = new BehaviourEventProperty<T>();
            var resultQueue = new List<T>();

            Action dequeue = () =>
            {
                if (resultQueue.Count == 0)
                {
                    return;
                }
                result.Value = selector(resultQueue.AsReadOnly());
                resultQueue.Clear();
            };

            // Every incoming value schedules its own dequeue. The first dequeue to run flushes the
            // whole batch. Later dequeues find the list empty and return without emitting.
            self.AddOnValueChangeEvent(v =>
            {
                resultQueue.Add(v);
                CallLater.WaitFrame(dequeue, frame);
            });

            return result;
        }

        /// <summary>
        /// Passes through the first value of each batch; ThrottleFrameLast below passes the last.
        /// First and Last never see an empty batch, because dequeue returns before calling selector
        /// when the list is empty.
        /// </summary>
        public static IEventProperty<T> ThrottleFrameFirst<T>(this IEventProperty<T> self, int frame = 1)
        {
            return ThrottleFrame(self, x => x.First(), frame);
        }

        public static IEventProperty<T> ThrottleFrameLast<T>(this IEventProperty<T> self, int frame = 1)
        {
            return ThrottleFrame(self, x => x.Last(), frame);
        }


        /// <summary>
        /// Same batching as ThrottleFrame, but the delay is time-based, and the TimeSpan is
        /// converted to float seconds for CallLater.WaitForSeconds.
        /// </summary>
        public static IEventProperty<T> ThrottleTime<T>(this IEventProperty<T> self, Func<ReadOnlyCollection<T>, T> selector, TimeSpan time)
        {
            var result = new BehaviourEventProperty<T>();
            var resultQueue = new List<T>();

            Action dequeue = () =>
            {
                if (resultQueue.Count == 0)
                {
                    return;
                }
                result.Value = selector(resultQueue.AsReadOnly());
                resultQueue.Clear();
            };

            self.AddOnValueChangeEvent(v =>
            {
                resultQueue.Add(v);
                CallLater.WaitForSeconds((float)time.TotalSeconds, dequeue);
            });

            return result;
        }

        public static IEventProperty<T> ThrottleTimeFirst<T>(this IEventProperty<T> self, TimeSpan time)
        {
            return ThrottleTime(self, x => x.First(), time);
        }

        public static IEventProperty<T> ThrottleTimeLast<T>(this IEventProperty<T> self, TimeSpan time)
        {
            return ThrottleTime(self, x => x.Last(), time);
        }

        /// <summary>
        /// Drops the first skip values, then forwards every later value. Example: with skip 2 and
        /// inputs 5, 6, 7, only 7 is forwarded. A skip of zero or less forwards everything.
        /// </summary>
        public static IEventProperty<T> Skip<T>(this IEventProperty<T> self, int skip)
        {
            var result = new BehaviourEventProperty<T>();
            var skipCount = 0;

            self.AddOnValueChangeEvent(v =>
            {
                if (skipCount >= skip)
                {
                    result.Value = v;
                }
                skipCount++;
            });

            return result;
        }

        /// <summary>
        /// Once selector returns false, isStart stays true and selector is no longer called.
        /// Example: with v &lt; 3 and inputs 1, 4, 2, the values 4 and 2 are forwarded.
        /// </summary>
        public static IEventProperty<T> SkipWhile<T>(this IEventProperty<T> self, Func<T, bool> selector)
        {
            var result = new BehaviourEventProperty<T>();
            var isStart = false;

            self.AddOnValueChangeEvent(v =>
            {
                if (!isStart)
                {
                    isStart = !selector(v);
                }
                if(isStart)
                {
                    result.Value = v;
                }
            });

            return result;
        }

        /// <summary>
        /// Forwards only the first take values. Later values still increment the counter but are
        /// ignored.
        /// </summary>
        public static IEventProperty<T> Take<T>(this IEventProperty<T> self, int take)
        {
            var result = new BehaviourEventProperty<T>();
            var takeCount = 0;

            self.AddOnValueChangeEvent(v =>
            {
                if (takeCount < take)
                {
                    result.Value = v;
                }
                takeCount++;
            });

            return result;
        }

        /// <summary>
        /// Once selector returns false, isFinish latches and nothing more is forwarded. Example:
        /// with v &lt; 3 and inputs 1, 4, 2, only 1 is forwarded.
        /// </summary>
        public static IEventProperty<T> TakeWhile<T>(this IEventProperty<T> self, Func<T, bool> selector)
        {
            var result = new BehaviourEventProperty<T>();
            var isFinish = false;

            self.AddOnValueChangeEvent(v =>
            {
                if (!isFinish)
                {
                    isFinish = !selector(v);
                }
                if(!isFinish)
                {
                    result.Value = v;
                }
            });

            return result;
        }

    }
}
