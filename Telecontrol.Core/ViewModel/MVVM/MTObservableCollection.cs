/*
 * An ObservableCollection that sends its change notifications on the UI thread. It looks through
 * the subscribed handlers for the first one whose target is a DispatcherObject. When called from
 * another thread, it re-raises the notification synchronously on that object's dispatcher.
 * Otherwise it invokes each handler directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;

namespace TelecontrolCore.ViewModel.MVVM
{
    public class MTObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Overriding the event with a field-like event keeps subscriptions in this class's own
        /// delegate, so notifications are raised only through the override below.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A local copy keeps the invocation list fixed even if handlers unsubscribe during the
            // raise.
            NotifyCollectionChangedEventHandler CollectionChanged = this.CollectionChanged;
            if (CollectionChanged != null)
            {
                // Get the event handler currently subscribe to the event, 
                // and iterate over them.
                var dpos = from NotifyCollectionChangedEventHandler ncceh in CollectionChanged.GetInvocationList()
                          select new
                          {
                              n = ncceh,
                              dpo = ncceh.Target as DispatcherObject
                          };

                // Only the first dispatcher-bound handler decides the thread. Handlers owned by
                // other dispatchers still run on that one thread.
                var dpo = dpos.FirstOrDefault(a => a.dpo != null);
                // Process only NotifyCollectionChangedEventHandler created from 
                // DispatcherObject
                if (dpo != null && !dpo.dpo.Dispatcher.CheckAccess())
                    dpo.dpo.Dispatcher.Invoke(DispatcherPriority.DataBind, (Action)(() => OnCollectionChanged(e)));
                else
                    foreach (var nh in CollectionChanged.GetInvocationList())
                        (nh as NotifyCollectionChangedEventHandler).Invoke(this, e);
            }
               

        }   
    }
}
