/*
 * Wraps an async action so that a burst of calls runs it once, interval after the last call of the
 * burst.
 */
namespace Lorneren.DealerEval.Application.Common.Utilities;

public static class EventThrottler
{
    public static Func<Task> Debounce(Func<Task> action, TimeSpan interval)
    {
        ArgumentNullException.ThrowIfNull(action);

        int last = 0;

        return async () =>
        {
            // Each call takes the next ticket; after the delay it runs the action only if no later
            // call has taken a newer ticket, and superseded calls finish without running it.
            int current = Interlocked.Increment(ref last);

            await Task.Delay(interval).ContinueWith(async _ =>
            {
                if (current == last)
                {
                    await action();
                }
            }).Unwrap();
        };
    }
}
