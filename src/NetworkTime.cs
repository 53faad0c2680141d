using System;
using System.Net.Sockets;

/// <summary>
/// The current UTC time from a network time server (SNTP), so saved times don't follow the device
/// clock. Throws when the server can't be reached; callers fall back to the device time.
/// </summary>
public static class NetworkTime
{
    /// <summary>
    /// The time server; this machine unless set.
    /// </summary>
    public static string Server = "localhost";

    private const int Port = 123;
    private const int TimeoutMilliseconds = 1000;

    public static DateTime GetTime()
    {
        // Request: version 3, client mode; the answer's transmit time starts at byte 40.
        byte[] data = new byte[48];
        data[0] = 0x1B;

        using (UdpClient client = new UdpClient())
        {
            client.Client.ReceiveTimeout = TimeoutMilliseconds;
            client.Connect(Server, Port);
            client.Send(data, data.Length);
            System.Net.IPEndPoint remote = null;
            data = client.Receive(ref remote);
        }

        ulong seconds = (ulong)data[40] << 24 | (ulong)data[41] << 16 | (ulong)data[42] << 8 | data[43];
        ulong fraction = (ulong)data[44] << 24 | (ulong)data[45] << 16 | (ulong)data[46] << 8 | data[47];
        double milliseconds = seconds * 1000d + fraction * 1000d / 0x100000000L;
        return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
    }
}
