using System;
using System.Windows.Threading;
using System.Threading;

namespace BRARETEC
{
  public static class WPFControlThreadingExtensions
  {
    /// <summary>
    /// Runs the action synchronously on the dispatcher's thread. When the caller is already on that
    /// thread, it runs directly instead of calling Invoke.
    /// </summary>
    public static void InvokeIfRequired( this Dispatcher disp, Action dotIt, DispatcherPriority priority )
    {
      if ( Thread.CurrentThread != disp.Thread )
      {
          // note that you can have parameters - they are just wrapped in a closure
        disp.Invoke(priority, dotIt);
      }
      else
      {
          // we're already on the UI thread!
          dotIt();
      }
    }
  }
}
