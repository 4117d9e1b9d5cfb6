/*
 * Output-cache attribute set up so responses are neither cached nor stored.
 */
using System.Web.Mvc;

namespace NortaVio.DSS.Common.Web.Attributes
{
    public class NoCacheMvcAttribute : OutputCacheAttribute
    {
        public NoCacheMvcAttribute()
        {
            this.NoStore = true;
            this.Duration = 0; 
        }
    }
}
