 
/*
 * Holds an article URL that only the constructor sets.
 */
namespace Dementia.Models
{
    public class Article
    {
        public Article(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
