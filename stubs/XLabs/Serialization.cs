// Stand-in for XLabs.Serialization (XLabs): the serializer interfaces and the JSON serializer registered at start-up.
namespace XLabs.Serialization
{
	public interface ISerializer
	{
	}

	public interface IJsonSerializer : ISerializer
	{
	}
}

namespace XLabs.Serialization.ServiceStack
{
	public class JsonSerializer : IJsonSerializer
	{
	}
}
