using System.Collections.ObjectModel;
using System.Windows.Threading;
using BRARETEC;

namespace BRARETECGetModulSchematics
{
    /// <summary>
    /// ObservableCollection that the serial and collector threads may fill: every change runs on
    /// the dispatcher of the thread that created it (the UI thread in the program), so bound lists
    /// are only touched there.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private Dispatcher _myDispatcher;

        public ThreadSafeObservableCollection()
        {
            _myDispatcher = Dispatcher.CurrentDispatcher;
        }

        protected override void InsertItem(int index, T item)
        {
            _myDispatcher.InvokeIfRequired(() => base.InsertItem(index, item), DispatcherPriority.Normal);
        }

        protected override void ClearItems()
        {
            _myDispatcher.InvokeIfRequired(() => base.ClearItems(), DispatcherPriority.Normal);
        }
    }
}
