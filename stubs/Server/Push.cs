// Stand-in for the push notification service: topics per device, kept in memory.
namespace Server
{
	public class Push
	{
		public Response Handle(Request req) => null;
	}
}
