// Stand-in for the AndroidHttpsHelper plug-in, which adds trusted certificates on Android.
// Here it only records the certificates it is given.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidHttpsHelper
{
    public static readonly List<string> Certificates = new List<string>();

    static AndroidHttpsHelper()
    {
        EngineHost.ResetEvent += () => Certificates.Clear();
    }

    public static void AddCertificate(string certificate)
    {
        Certificates.Add(certificate);
    }
}
