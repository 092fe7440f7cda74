// Stand-in for System.Windows.Interactivity: the Interaction.Triggers attached collection, the
// trigger that runs its actions on a source object's event, and TriggerAction<T>. Only what the
// library view's confirmation trigger needs.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the triggers attached to an element.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// A freezable collection, so that bindings on the triggers find the element's DataContext.
    /// </summary>
    public class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            _owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.NewItems == null) return;
                foreach (TriggerBase trigger in e.NewItems) trigger.AssociatedObject = _owner;
            };
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection(_owner);
        }
    }

    /// <summary>
    /// Runs its actions when it fires.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private readonly FreezableCollection<TriggerAction> _actions = new FreezableCollection<TriggerAction>();

        public FreezableCollection<TriggerAction> Actions { get { return _actions; } }

        public DependencyObject AssociatedObject { get; internal set; }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in _actions)
            {
                action.AssociatedObject = AssociatedObject;
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// Fires on the named event of its source object.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata(null, OnSourceObjectChanged));

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        protected virtual string GetEventName()
        {
            // In this stub the event is fixed at Loaded and has no EventName property to change
            // it. The library's EventTrigger takes the event from EventName, whose default is
            // Loaded.
            return "Loaded";
        }

        private static void OnSourceObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            trigger.Hook(e.OldValue, false);
            trigger.Hook(e.NewValue, true);
        }

        private void Hook(object source, bool add)
        {
            // Only a SourceObject that has been set gets hooked, so a trigger without one never
            // fires. The library falls back to the associated object when no source is given.
            EventInfo eventInfo = source == null ? null : source.GetType().GetEvent(GetEventName());
            if (eventInfo == null) return;
            var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance));
            if (add) eventInfo.AddEventHandler(source, handler);
            else eventInfo.RemoveEventHandler(source, handler);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }

    /// <summary>
    /// What a trigger runs.
    /// </summary>
    public abstract class TriggerAction : Freezable
    {
        internal DependencyObject AssociatedObject { get; set; }

        internal void CallInvoke(object parameter)
        {
            // Invokes with no IsEnabled check, unlike the library's TriggerAction, which skips
            // disabled actions.
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A trigger action for elements of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }
}
