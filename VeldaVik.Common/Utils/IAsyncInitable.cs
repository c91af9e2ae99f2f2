/*
 * Types that need an awaited Init step implement this; the favorites, recent and startup services
 * extend it.
 */
using System.Threading.Tasks;

namespace VeldaVik.Common.Utils
{
	public interface IAsyncInitable
	{
		Task Init();
	}
}
