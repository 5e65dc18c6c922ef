/*
 * Holds one feed's URL, type and title as plain public fields.
 */
namespace WizzRSS
{
    public class foundFeed
    {
        public string feedURL;
        public string feedType;
        public string feedTitle;
    }
}
