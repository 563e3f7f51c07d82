// Stand-in for UniRx: ReactiveProperty, Subscribe, Observable.TimerFrame on the player's frame loop,
// AddTo and SubscribeToText.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    /// <summary>Pushes its value on Subscribe and on each change to a different value.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private T current;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) => current = initialValue;

        public T Value
        {
            get => current;
            set
            {
                if (EqualityComparer<T>.Default.Equals(current, value)) return;
                current = value;
                foreach (var o in observers.ToList()) o.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(current);
            return new Subscription(() => observers.Remove(observer));
        }
    }

    internal sealed class Subscription : IDisposable
    {
        private Action dispose;
        public Subscription(Action dispose) => this.dispose = dispose;

        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        public ActionObserver(Action<T> onNext) => this.onNext = onNext;
        public void OnNext(T value) => onNext(value);
        /// <summary>
        /// This stub logs the error; UniRx's Subscribe with only an onNext handler rethrows it.
        /// </summary>
        public void OnError(Exception error) => Debug.LogException(error);
        public void OnCompleted() { }
    }

    /// <summary>Fires once, a number of frames after it is subscribed to.</summary>
    internal sealed class FrameTimer : IObservable<long>
    {
        internal static readonly List<(int due, Action fire, Subscription sub)> pending = new List<(int, Action, Subscription)>();
        private readonly int frames;

        static FrameTimer()
        {
            Engine.Tick += () =>
            {
                foreach (var p in pending.Where(p => p.due <= Engine.frame).ToList())
                {
                    pending.Remove(p);
                    Engine.Guard(p.fire);
                }
            };
            Engine.Reset += pending.Clear;
        }

        public FrameTimer(int frames) => this.frames = frames;

        public IDisposable Subscribe(IObserver<long> observer)
        {
            (int, Action, Subscription) entry = default;
            var sub = new Subscription(() => pending.Remove(entry));
            entry = (Engine.frame + frames, () => observer.OnNext(0), sub);
            pending.Add(entry);
            return sub;
        }
    }

    public static class Observable
    {
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => new FrameTimer(dueTimeFrameCount);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new ActionObserver<T>(onNext));

        public static IDisposable SubscribeToText(this IObservable<string> source, Text text) =>
            source.Subscribe(s => text.text = s);
    }

    public static class DisposableExtensions
    {
        /// <summary>Ends the subscription when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            // This stub checks on each tick, so disposal waits until the next tick after the
            // component is gone; UniRx disposes from the object's OnDestroy.
            Engine.Tick += Check;
            return disposable;

            void Check()
            {
                if (component) return;
                disposable.Dispose();
                Engine.Tick -= Check;
            }
        }
    }
}
