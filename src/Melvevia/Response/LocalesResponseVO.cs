/*
 * Response listing locales, each a code and a description, with the list starting empty.
 * FallbackLocale is one shared instance with public setters, so changing it affects every user.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
    public sealed class LocalesResponseVO
    {
        public static readonly Locale FallbackLocale = new Locale { locale = "EN", description = "English" };

        public LocalesResponseVO()
        {
            locales = new List<Locale>();
        }

        public List<Locale> locales { get; set; }

        public sealed class Locale
        {
            public string locale { get; set; }

            public string description { get; set; }
        }
    }
}
