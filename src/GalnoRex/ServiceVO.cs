/*
 * Data holders for backend data: a token with its events, a backend configuration with country,
 * language, URL and market entries, and language options.
 */
using System;
using System.Collections.Generic;
 
namespace GalnoRex
{
    class AuthResponseVO
    {
        public string token { get; set; }
        public List<EventsResponseVO.Event> events { get; set; }
    }
 
    public class BackendConfigVO
    {
        public string app_version { get; set; }
        public Dictionary<string, int> countries { get; set; }
        public List<CountryConfig> configs { get; set; }
        public LanguageOptionVO default_app_language { get; set; }
        public List<LanguageOptionVO> app_languages { get; set; }
        public Urls url { get; set; }
        public List<Market> markets { get; set; }
 
        public BackendConfigVO()
        {
            // Country keys are matched ignoring case, so "de" and "DE" find the same entry;
            // assigning a new dictionary to countries replaces this comparer.
            countries = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            configs = new List<CountryConfig>();
            app_languages = new List<LanguageOptionVO>();
        }
 
        public class CountryConfig
        {
            public string host { get; set; }
            public string access_key { get; set; }
            public string access_secret { get; set; }
        }
 
        public class Urls
        {
            public string base_url_api { get; set; }
            public string base_url_uploads { get; set; }
            /// <summary>
            /// Plain concatenation: a base of "cdn/" gives "cdn/content-api/" and "cdn/video/", and
            /// a null base gives just "content-api/" and "video/".
            /// </summary>
            public string base_url_content { get { return base_url_uploads + "content-api/"; } }
            public string base_url_video { get { return base_url_uploads + "video/"; } }
        }
 
        public class Market
        {
            public UInt32 id { get; set; }
            public string name { get; set; }
            public string locale { get; set; }
            public string country_code { get; set; }
            public string[] country_code_list { get; set; }
            public string host { get; set; }
            public string access_key { get; set; }
            public string access_secret { get; set; }
 
            public Market()
            {
                // Starts as an empty array, so ToString and other readers get an empty list rather
                // than null when no codes are set.
                country_code_list = new string[0];
            }
 
            public override string ToString()
            {
                // Example: name "EU" with id 3 formats as "<market EU (3)> [...]", where the list
                // part comes from ToNiceString.
                return $"<market {name} ({id})> [{country_code_list.ToNiceString()}]";
            }
 
            /// <summary>
            /// One shared static instance with id UInt32.MaxValue and name UNKNOWN; its setters are
            /// public, so a change made through any reference is seen by every reader.
            /// </summary>
            public static readonly Market UnknownMarket = new Market { id = UInt32.MaxValue, name = "UNKNOWN" };
        }
    }
 
    [Serializable]
    public class LanguageOptionVO
    {
        public string name { get; set; }
        public string code { get; set; }
    }
}
