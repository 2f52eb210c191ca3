/*
 * Wraps a cache-update delegate as an AsyncUIOperation named "UpdateCache"; DoWork just invokes
 * it, so all work and any exception come from that callback.
 */
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
    internal class UpdateCacheOperation : AsyncUIOperation
    {
        public UpdateCacheOperation(UpdateCacheDelegate updateCache)
        {
            name = "UpdateCache";
        	this.updateCache = updateCache;
        }

        protected override void DoWork()
        {
        	updateCache.Invoke();
        }
        
		readonly UpdateCacheDelegate updateCache;
    }
}
