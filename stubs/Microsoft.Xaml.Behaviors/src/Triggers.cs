// Stand-in for Microsoft.Xaml.Behaviors' EventTrigger/TriggerAction: an EventTrigger attached to an element runs its actions when the named event fires.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : DependencyObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// The library throws when an action already attached elsewhere is attached again; this
        /// stub just overwrites.
        /// </summary>
        public void Attach(DependencyObject associatedObject) => AssociatedObject = associatedObject;

        public void Detach() => AssociatedObject = null;

        /// <summary>
        /// Always invokes here; the library's CallInvoke skips an action whose IsEnabled is false.
        /// </summary>
        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    public class EventTrigger
    {
        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
        private DependencyObject _Source;
        private EventInfo _Event;
        private Delegate _Handler;

        public EventTrigger() { }

        public EventTrigger(string eventName) => EventName = eventName;

        public string EventName { get; set; }

        public List<TriggerAction> Actions { get; } = new List<TriggerAction>();

        /// <summary>Subscribes to EventName on the source; the event's arguments become each action's parameter.</summary>
        public void Attach(DependencyObject source)
        {
            _Source = source;
            _Event = source.GetType().GetEvent(EventName) ?? throw new ArgumentException($"{source.GetType().Name} has no event {EventName}");
            _Handler = Delegate.CreateDelegate(_Event.EventHandlerType, this, OnEventMethod);
            _Event.AddEventHandler(source, _Handler);
            Actions.ForEach(a => a.Attach(source));
        }

        public void Detach()
        {
            _Event?.RemoveEventHandler(_Source, _Handler);
            Actions.ForEach(a => a.Detach());
            _Source = null;
        }

        private void OnEvent(object sender, EventArgs e) => Actions.ForEach(a => a.CallInvoke(e));
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, object parameter)
        {
            TargetType = targetType;
            TriggerType = triggerType;
            Parameters = new[] { parameter };
        }

        public Type TargetType { get; }

        public Type TriggerType { get; }

        public IEnumerable<object> Parameters { get; }
    }
}
