/*
 * Carries a finished download's text, bytes and error message; the WWW constructor copies all
 * three from a completed request.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Common.Download
{
    public struct DownloadResult
    {
        public string Error;
        public string Text;
        public byte[] Bytes;

        public DownloadResult(string text, byte[] bytes, string error)
        {
            Bytes = bytes;
            Text = text;
            Error = error;
        }

        public DownloadResult(WWW www)
        {
            Bytes = www.bytes;
            Text = www.text;
            Error = www.error;
        }
    }
}
