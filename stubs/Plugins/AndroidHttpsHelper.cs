// Stand-in for the AndroidHttpsHelper plug-in, which adds trusted certificates on Android.
// Here requests go to the backend stand-in over plain HTTP, so it only records what it is given.
using System.Collections.Generic;

public static class AndroidHttpsHelper
{
    public static readonly List<string> Certificates = new List<string>();

    public static void AddCertificate(string certificate) { Certificates.Add(certificate); }
}
