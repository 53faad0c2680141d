/*
 * Treats two ContentType values as equal when their integer values match, and hashes each to that
 * integer.
 */
using System;
using System.Collections.Generic;
 
namespace GalnoRex.Content
{
    public struct ContentTypeComparer : IEqualityComparer<ContentType>
    {
        public bool Equals(ContentType x, ContentType y)
        {
            return ((int)x).Equals((int)y);
        }
 
        public int GetHashCode(ContentType obj)
        {
            return (int)obj;
        }
    }
}
