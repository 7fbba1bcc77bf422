/*
 * Memory sequence context that reads its settings under the OpenLocker key.
 */
namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerContext : MemorySequenceContext
	{
		public override string MicroGameConfigKey => "OpenLocker";
	}
}
