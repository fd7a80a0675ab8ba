// Stand-in for Firebase's FirebaseApp and DependencyStatus (analytics SDK, not rebuilt): the dependency check always succeeds at once.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private FirebaseApp()
        {
        }

        /// <summary>
        /// Returns an already completed task; a ContinueWith on it still runs on the task scheduler.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
