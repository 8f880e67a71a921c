/*
 * A single method that returns a base URL as a string.
 */
namespace Dementia
{
    public interface IBaseUrl
    {
        string Get();
    }
}
