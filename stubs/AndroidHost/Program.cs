// The host's part of Android: creates the MainLauncher activity and runs its main loop.
namespace AndroidHost
{
	public static class Program
	{
		public static void Main(string[] args) { }
	}
}
