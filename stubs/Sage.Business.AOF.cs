// Stand-in for the business framework's entity services (Sage.Business.AOF), which can't be had
// here: an entity service is access to the security store that Sage.Business.Security stands in for.
using Sage.AOF;
using Sage.Business.Security;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Access to the stored entities.
    /// </summary>
    public interface IEntityService
    {
    }

    public static class EntityServiceFactory
    {
        /// <summary>
        /// Reads the security store as it is now.
        /// </summary>
        public static IEntityService Create(ISession session)
        {
            return SecurityStore.Load();
        }
    }
}
