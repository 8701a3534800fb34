/*
 * Internal contract for items that expose a single Destroy method.
 */
namespace AmplifyBloom
{
	interface IAmplifyItem
	{
		void Destroy();
	}
}
