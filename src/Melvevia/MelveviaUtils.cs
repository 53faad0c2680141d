/*
 * String extension helpers for tokens. Three tests check whether a token contains a namespace
 * followed by ".authn", ".updatepassword" or ".createprofile", with the namespace defaulting to
 * "magiswords". One helper reads a GUID from the text before the first '|'.
 */
using System;

namespace Melvevia
{
    public static class MelveviaUtils
    {
        public static bool IsAuthToken(this string token, string tokenNamespace = "magiswords")
        {
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            // Contains is an ordinal, case-sensitive match anywhere in the token, so
            // "magiswords.AUTHN" would not count.
            return token.Contains(tokenNamespace + ".authn");
        }

        public static bool IsUpdatePasswordToken(this string token, string tokenNamespace = "magiswords")
        {
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            return token.Contains(tokenNamespace + ".updatepassword");
        }

        public static bool IsCreateProfileToken(this string token, string tokenNamespace = "magiswords")
        {
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            return token.Contains(tokenNamespace + ".createprofile");
        }

        public static Guid GetAuthTokenUuid(this string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return Guid.Empty;
            }

            var uuid = Guid.Empty;
            // With no '|' the whole token is parsed. Text that isn't a GUID leaves Guid.Empty
            // rather than throwing.
            var uuidString = token.Split('|')[0];
            try
            {
                uuid = new Guid(uuidString);
            }
            catch (FormatException)
            {
                // ignored
            }
            catch (OverflowException)
            {
                // ignored
            }

            return uuid;
        }
    }
}
