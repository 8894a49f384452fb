/*
 * The client side runs during job creation. It builds a fingerprint from the job's type, method
 * and arguments and takes a distributed lock on that key. It then cancels creation if a hash for
 * the key exists, or else writes one. The server side deletes the hash, under the same lock, when
 * the job begins to run.
 */
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.Server;

namespace GALREVAN.Framework.Hangfire
{
    // While a job with the same method and arguments is queued, enqueueing it again creates no second job;
    // once that job starts, a new one may be queued.
    public class DisableMultipleQueuedItemsFilter : JobFilterAttribute, IClientFilter, IServerFilter
    {
        /// <summary>
        /// Hangfire throws if the lock is not obtained within this time, which makes the enqueue or
        /// the start of the run fail.
        /// </summary>
        private static readonly TimeSpan LockTimeout = TimeSpan.FromSeconds(30);

        public void OnCreating(CreatingContext filterContext)
        {
            var key = GetFingerprintKey(filterContext.Job);
            // The lock keeps two concurrent enqueues from both finding no hash and both creating
            // the job.
            using (filterContext.Connection.AcquireDistributedLock(key + ":lock", LockTimeout))
            {
                if (filterContext.Connection.GetAllEntriesFromHash(key) != null)
                {
                    filterContext.Canceled = true;
                    return;
                }
                filterContext.Connection.SetRangeInHash(key, new Dictionary<string, string> { ["Queued"] = DateTime.UtcNow.ToString("O") });
            }
        }

        public void OnCreated(CreatedContext filterContext)
        {
        }

        public void OnPerforming(PerformingContext filterContext)
        {
            var key = GetFingerprintKey(filterContext.BackgroundJob.Job);
            using (filterContext.Connection.AcquireDistributedLock(key + ":lock", LockTimeout))
            using (var transaction = filterContext.Connection.CreateWriteTransaction())
            {
                // Removing the entry when the job starts, rather than when it ends, lets a rating
                // made during the run queue a fresh job.
                transaction.RemoveHash(key);
                transaction.Commit();
            }
        }

        public void OnPerformed(PerformedContext filterContext)
        {
        }

        private static string GetFingerprintKey(Job job)
        {
            // Arguments enter the key by their string forms; in the tests, two ratings of one
            // object leave a single queued job carrying that object's id.
            return $"fingerprint:{job.Type.FullName}.{job.Method.Name}.{string.Join(".", job.Args)}";
        }
    }
}
