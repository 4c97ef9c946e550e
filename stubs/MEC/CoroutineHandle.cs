// Stand-in for the MEC coroutine package: the handle of a running routine.
namespace MEC
{
	public struct CoroutineHandle
	{
		/// <summary>0 for a handle that names no routine.</summary>
		public readonly int id;

		public CoroutineHandle(int id) { this.id = id; }
	}
}
