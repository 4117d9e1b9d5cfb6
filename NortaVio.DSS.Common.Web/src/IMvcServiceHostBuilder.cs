/*
 * Gives callers a single Start entry point; MvcServiceHostBuilder declares this interface.
 */
namespace NortaVio.DSS.Common.Web
{
	public interface IMvcServiceHostBuilder
	{
		void Start();
	}
}
