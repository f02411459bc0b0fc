/*
 * Runs the startup gate of the game. Awake registers the singleton, hands five PEM certificate
 * strings to AndroidHttpsHelper, builds a per-launch query suffix and keeps the object alive
 * across scene loads. LoadVersion, started through StartLoadVersion (and after a two-second delay
 * from ReStartGame), fetches a JSON document from URLManager's version address. Each entry of its
 * "data" array can wipe saved data, close the game for maintenance, block an outdated build,
 * update the panel text and store links, or load scene 1. The outcome is shown through
 * newVersionPanel and detailVersion, and the brokenarrow flag is left for other code to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Splashscreen : MonoBehaviour
{

	/// <summary>
	/// The build's own major version number. The parser compares it against the server's "major"
	/// field, and only a server value strictly greater blocks play.
	/// </summary>
	[Header ("Version Data")]
	[SerializeField] private int majorVersion = 2;
	[SerializeField] int minorVersion;
	/// <summary>
	/// Text target for every status message the parsers write: connection failure, maintenance, and
	/// the server's "detail"/"detailsv" strings.
	/// </summary>
	[SerializeField] public Text detailVersion;
	/// <summary>
	/// Inspector default for the store link that OnClick opens. A successful version load
	/// overwrites it with the server's "link_android" value, if one is present.
	/// </summary>
	[SerializeField] public string urlDowloadAndroid;
	[SerializeField] public string urlDowloadIos;
	/// <summary>
	/// Panel shown whenever play is blocked: request error, missing "data", server closed, or an
	/// outdated major version.
	/// </summary>
	[SerializeField] public GameObject newVersionPanel;
	[SerializeField] public GameObject logoCompany;
	[SerializeField] public GameObject logoAmmonite;
	/// <summary>
	/// Query suffix "?p=" followed by the local-time tick count taken in Awake. It is built once
	/// per launch, so every LoadVersion call in the same session appends the same value.
	/// </summary>
	string urlTick;
	/// <summary>
	/// Total splash duration in seconds. SpalshScreen shows the company logo for half of it.
	/// </summary>
	public float splashscreenTime;

	/// <summary>
	/// Set to false in Awake, and set to true only by the parser when the server's "brokenarrow"
	/// field equals "brokenarrow" or "forWin". Nothing here sets it back to false during parsing.
	/// </summary>
	[Header ("brokenarrow ")]public bool brokenarrow;
	/// <summary>
	/// Assigned in Awake, so the most recently awakened Splashscreen wins if more than one exists.
	/// </summary>
	public static Splashscreen Instance { get; private set;}
	/// <summary>
	/// Runs before Start. Registration here means the certificates are handed over before any
	/// coroutine in this class can issue a request.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		brokenarrow = false;
		// UtcNow converted to local time, then Ticks. Two launches produce different suffixes, so
		// the version URL differs between them.
		urlTick = "?p=" + System.DateTime.UtcNow.ToLocalTime ().Ticks;
		// Five PEM-encoded certificates, held as verbatim string literals so the line breaks
		// inside each block are kept exactly as written.
		string cert1 = @"-----BEGIN CERTIFICATE-----
MIIHSzCCBjOgAwIBAgIMMpjrGePkB8Q/y+5gMA0GCSqGSIb3DQEBCwUAMEwxCzAJ
BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSIwIAYDVQQDExlB
bHBoYVNTTCBDQSAtIFNIQTI1NiAtIEcyMB4XDTE2MDkyNjExMDcwMVoXDTE4MDkx
MzA3MzUwN1owOzEhMB8GA1UECxMYRG9tYWluIENvbnRyb2wgVmFsaWRhdGVkMRYw
FAYDVQQDFA0qLmZhbjEwMDAuY29tMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIB
CgKCAQEA4Qo+Muox/BApP9lEcLtOZq1NjGiaKbaUvSQ+VPkLbrX2nBO6NrRwX2u7
7TqLIkh6txLLZSADl5eKrUzEpyjS/hXLH/wYPju3NZ31JlX/oxZyZFfhfLecnJyw
oxes8qcmN9HEMwJRYOArdC/MfVcOwh5HVGsGH8iyKg4xbOhaKvjLAlwDRZsZXkDM
XNDl9j3Ys3eWhQKNMtU5nDwed+mjVNNbpf8G94o9y4gHY9KLXTjvPqMIn//bWaYC
LIBGbhHYhrcp55JG493BNJADjKJgaTGqJuywN/Q0EUn3wUBxccP/JcRsO7ikUx8a
Pc9TlfHDDvwX0ZRj+WTgAc2uAdiXwwIDAQABo4IEPDCCBDgwDgYDVR0PAQH/BAQD
AgWgMIGJBggrBgEFBQcBAQR9MHswQgYIKwYBBQUHMAKGNmh0dHA6Ly9zZWN1cmUy
LmFscGhhc3NsLmNvbS9jYWNlcnQvZ3NhbHBoYXNoYTJnMnIxLmNydDA1BggrBgEF
BQcwAYYpaHR0cDovL29jc3AyLmdsb2JhbHNpZ24uY29tL2dzYWxwaGFzaGEyZzIw
VwYDVR0gBFAwTjBCBgorBgEEAaAyAQoKMDQwMgYIKwYBBQUHAgEWJmh0dHBzOi8v
d3d3Lmdsb2JhbHNpZ24uY29tL3JlcG9zaXRvcnkvMAgGBmeBDAECATAJBgNVHRME
AjAAMD4GA1UdHwQ3MDUwM6AxoC+GLWh0dHA6Ly9jcmwyLmFscGhhc3NsLmNvbS9n
cy9nc2FscGhhc2hhMmcyLmNybDAlBgNVHREEHjAcgg0qLmZhbjEwMDAuY29tggtm
YW4xMDAwLmNvbTAdBgNVHSUEFjAUBggrBgEFBQcDAQYIKwYBBQUHAwIwHQYDVR0O
BBYEFPLwbQX5tWXyEgmIaOc1FGLJ82/LMB8GA1UdIwQYMBaAFPXN1TwIUPlqTzq3
l9pWg+Zp0mj3MIICbgYKKwYBBAHWeQIEAgSCAl4EggJaAlgAdQBo9pj4H2SCvjqM
7rkoHUz8cVFdZ5PURNEKZ6y7T0/7xAAAAVdmLT6BAAAEAwBGMEQCICLyoLir5j4Q
yQY5m9oL7YsHSSy1V2cHlj3fk9Llq9WxAiA4lFzpA38TjbCRPThGNDriZDyNaceZ
eMO11Is5k/Sb1AB1AKS5CZC0GFgUh7sTosxncAo8NZgE+RvfuON3zQ7IDdwQAAAB
V2YtQ+UAAAQDAEYwRAIgLvmRribEGOLNHbN4r9SJA+3oYrYB5RJwgXdMShE+WxEC
ICmLBB1QXmxBsFHoeiG1vaWwDJ4lLT96yWq6IjeX43vLAHYA7ku9t3XOYLrhQmkf
q+GeZqMPfl+wctiDAMR7iXqo/csAAAFXZi1NxwAABAMARzBFAiEAtbw8pyy33HqZ
mtOxzR5ttFEeCqClLO2PMH4JPtrKuC8CICYSjLVJxu9dhSPvfZTkhtZl59IvCHIA
j8cyf+1hg7RpAHcA3esdK3oNT6Ygi4GtgWhwfi6OnQHVXIiNPRHEzbbsvswAAAFX
Zi1SdQAABAMASDBGAiEApHUzCa3iU3c2080419DR7DrjslEd/4YsAqvVbb5S9SMC
IQDsqO1dkI103zvflNRAHbQLs+/9YyihtCigU2js4CaOtwB3AFYUBpov18Ls0/Xh
vUSyPsdGdrm8mRFcwO+UmFXWidDdAAABV2YtVvoAAAQDAEgwRgIhAOI0HPmNZoyL
8zzTlFPgTsTsef3HfQF9uRuS02PI3bipAiEAgqTZxVb7T8l99JhgQPKqBMEP0WWI
Dx849zr9HiOv1YcwDQYJKoZIhvcNAQELBQADggEBAFWF4Pxk1PqwO3Ij91GSJfEd
vWntjKarsvZpxcNsjqNAvJMF6jhfSnwwGdB9Rq6gvs+8/Z7BKXECYaSPiwl9pUEO
yiVausPtZYrwhA6jk7mgCNvxukYKXqa/lOrWcoII6jLtBmBxEoDJeLr6VKYLWHrt
aR5k4Brcn5bnNE+hYR19LIbdAHsKpuWjXAsWeqqcI9YZTAcNg7iszqzeXXM6QEj2
Kn8gHKZGuw2Xf2vz9UPPUBpTE88kkLbIOAaES1MglbnvZhVbN4cGqF0T6/UvKlPW
OqX6+Ggw6ZOqG9An0rz4nCB25KfBySiQQmdFJ7Atzy5vOWARmKCjyJpfEvgBMdY=
-----END CERTIFICATE-----";
		string cert2 = @"-----BEGIN CERTIFICATE-----
MIIFVDCCBDygAwIBAgIRAJboyRdT5BZbuUc3J3JZIWAwDQYJKoZIhvcNAQELBQAw
gZAxCzAJBgNVBAYTAkdCMRswGQYDVQQIExJHcmVhdGVyIE1hbmNoZXN0ZXIxEDAO
BgNVBAcTB1NhbGZvcmQxGjAYBgNVBAoTEUNPTU9ETyBDQSBMaW1pdGVkMTYwNAYD
VQQDEy1DT01PRE8gUlNBIERvbWFpbiBWYWxpZGF0aW9uIFNlY3VyZSBTZXJ2ZXIg
Q0EwHhcNMTYwMzMwMDAwMDAwWhcNMTkwMzMwMjM1OTU5WjBXMSEwHwYDVQQLExhE
b21haW4gQ29udHJvbCBWYWxpZGF0ZWQxFTATBgNVBAsTDEVzc2VudGlhbFNTTDEb
MBkGA1UEAxMSd3d3LnZldGVldGhvbmcuY29tMIIBIjANBgkqhkiG9w0BAQEFAAOC
AQ8AMIIBCgKCAQEAyM7w8hp5KI7WFmTRNHxAuN6pwUw8nORHV9f6400TuWiKhZ7A
/Ibej9YKlQerRRFzynGa2S+zv+EpU11iebScoYH8SuTKiGAYO3RaQiVJPWGO2CzE
+CqmDca2gevlj2UZYzAttlBS0ERhVROiXv1Jx0XQCSzCsTlPMVXz9YVPkXxps3n3
kM6ram5WWmAnkxIfRLh1kW8RXVT/rZnTz6D2bAX8YuJQpZxmKUisbPc/Wx2HYnWA
aknCM/k/fRP2ixu4pMqcqNIjPsGnzkPxxQgxhuZoYWz+iTmIRxxcVTIs1Jd14tdE
Vope9K8qTPVzxZEHQDMc5FyZcl1tU4AxabON8wIDAQABo4IB3zCCAdswHwYDVR0j
BBgwFoAUkK9qOpRaC9iQ6hJWc99DtDoo2ucwHQYDVR0OBBYEFHFEQmceI9cuZ7ks
TNKB8tZlOY4NMA4GA1UdDwEB/wQEAwIFoDAMBgNVHRMBAf8EAjAAMB0GA1UdJQQW
MBQGCCsGAQUFBwMBBggrBgEFBQcDAjBPBgNVHSAESDBGMDoGCysGAQQBsjEBAgIH
MCswKQYIKwYBBQUHAgEWHWh0dHBzOi8vc2VjdXJlLmNvbW9kby5jb20vQ1BTMAgG
BmeBDAECATBUBgNVHR8ETTBLMEmgR6BFhkNodHRwOi8vY3JsLmNvbW9kb2NhLmNv
bS9DT01PRE9SU0FEb21haW5WYWxpZGF0aW9uU2VjdXJlU2VydmVyQ0EuY3JsMIGF
BggrBgEFBQcBAQR5MHcwTwYIKwYBBQUHMAKGQ2h0dHA6Ly9jcnQuY29tb2RvY2Eu
Y29tL0NPTU9ET1JTQURvbWFpblZhbGlkYXRpb25TZWN1cmVTZXJ2ZXJDQS5jcnQw
JAYIKwYBBQUHMAGGGGh0dHA6Ly9vY3NwLmNvbW9kb2NhLmNvbTAtBgNVHREEJjAk
ghJ3d3cudmV0ZWV0aG9uZy5jb22CDnZldGVldGhvbmcuY29tMA0GCSqGSIb3DQEB
CwUAA4IBAQCGNH/VUmDjP8JwdTJfPnckMAqaNTwGMy1aZnbWduAUqvmtmTYpaoQZ
htQAg26VgoUgrR6ILfYxmYVj73T57JvFPGe5GYqx3IMX2PT3VcQ2EiweAzmNKMU+
IJhlwirfd0V+lWkFDRzMXKR/tQ7iNjpgVM6gFi9XMdclBPgtsRSbXfvdHSoCtIBt
iI5vb0YYg7VhGcsz993EqYuT6izDWk7R87mj8w+PScNAryoa+dujzfBBtluCX3lD
oIQrw+Q5DRTdZjYC+KbNtFnyPoT5tNoL4YkejjiPpwsqDXpbe5NCCA/fxaRcyM+1
tUDCkhMv1tXp5qHh7unv8vLTrVsFHUhr
-----END CERTIFICATE-----";
		string cert3 = @"-----BEGIN CERTIFICATE-----
MIIHcjCCBlqgAwIBAgIMTlpm6jgw0LNRiKXMMA0GCSqGSIb3DQEBCwUAMEwxCzAJ
BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSIwIAYDVQQDExlB
bHBoYVNTTCBDQSAtIFNIQTI1NiAtIEcyMB4XDTE2MTEwNzEzMzEzNVoXDTE3MTEw
ODEzMzEzNVowWzELMAkGA1UEBhMCVEgxITAfBgNVBAsTGERvbWFpbiBDb250cm9s
IFZhbGlkYXRlZDEpMCcGA1UEAwwgZmFucGFudGFlLW1vYmlsZS53b3JrcG9pbnQu
Y28udGgwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDFKSqRhJ2fYNdB
Aho3TZ2ODwz5M9Nqbl8zKYwbzSxPWX7y3vEhj4i9iNcut/bhUQVBb6YoqCEUhgWR
ysncIXit0TJG2xX/XYqrdeoqvvwrzCQaSCrAh4DTqv/fs7gPaDFogzsjWpp3DxaD
0QIoiM7/Wmkvkt0Cc27uema0j4Syln2JOmH0azHiYQawKc4dIR0Q/Ac8gzn2rDVF
tnuq4MmVMlR8xlaHTqdEquQiblZ1a7ndefoEZ+zq13d7/QTyAXM9j3nYXm6ZZtkD
x8JW2wrxOFJptVnhW0/AdvZhAmBcWhe6YfEcqAZaws/tvvwQWAVXEPe5XPOwfYzg
siWW6RSdAgMBAAGjggRDMIIEPzAOBgNVHQ8BAf8EBAMCBaAwgYkGCCsGAQUFBwEB
BH0wezBCBggrBgEFBQcwAoY2aHR0cDovL3NlY3VyZTIuYWxwaGFzc2wuY29tL2Nh
Y2VydC9nc2FscGhhc2hhMmcycjEuY3J0MDUGCCsGAQUFBzABhilodHRwOi8vb2Nz
cDIuZ2xvYmFsc2lnbi5jb20vZ3NhbHBoYXNoYTJnMjBXBgNVHSAEUDBOMEIGCisG
AQQBoDIBCgowNDAyBggrBgEFBQcCARYmaHR0cHM6Ly93d3cuZ2xvYmFsc2lnbi5j
b20vcmVwb3NpdG9yeS8wCAYGZ4EMAQIBMAkGA1UdEwQCMAAwPgYDVR0fBDcwNTAz
oDGgL4YtaHR0cDovL2NybDIuYWxwaGFzc2wuY29tL2dzL2dzYWxwaGFzaGEyZzIu
Y3JsMCsGA1UdEQQkMCKCIGZhbnBhbnRhZS1tb2JpbGUud29ya3BvaW50LmNvLnRo
MB0GA1UdJQQWMBQGCCsGAQUFBwMBBggrBgEFBQcDAjAdBgNVHQ4EFgQUn80+lvYu
USyrtDBQugrgAC7lkM8wHwYDVR0jBBgwFoAU9c3VPAhQ+WpPOreX2laD5mnSaPcw
ggJvBgorBgEEAdZ5AgQCBIICXwSCAlsCWQB3AN3rHSt6DU+mIIuBrYFocH4ujp0B
1VyIjT0RxM227L7MAAABWD78seEAAAQDAEgwRgIhAOyWSBHYdJsOCOW2cM3QzQTj
rMl5oae6NdPp+C/Ovi6ZAiEA8zbNy32oZGuhK4D8bIn8/mjbSzmmx6KBu4i4t1XR
jJQAdgBWFAaaL9fC7NP14b1Esj7HRna5vJkRXMDvlJhV1onQ3QAAAVg+/LHKAAAE
AwBHMEUCIQDoZh9VShHXp2UhISDAilg9CdIBPThNvDkUi8QKmL7TbQIgDCLW75zb
gYDgFHIl9E2JuStX+1G/+CGdpY7wG6yc2TIAdwCkuQmQtBhYFIe7E6LMZ3AKPDWY
BPkb37jjd80OyA3cEAAAAVg+/LHsAAAEAwBIMEYCIQCcpLRbfkfHaf1zLAoLu0ih
3qyK7plAJrpFsHLvs0winQIhAOdGpNQdIlmY47w+U1rfWHmNjRk2FVyXhSwiSvgb
AW0xAHYAaPaY+B9kgr46jO65KB1M/HFRXWeT1ETRCmesu09P+8QAAAFYPvyxsgAA
BAMARzBFAiEAvX5kK3xeltXX6pHdhEe1tGceaTHbnRhO9e93O0XeP+YCIDzSDlks
AuFrDM31NTvJu4G1lD6LvIYaHLKEW93g1qLAAHUA7ku9t3XOYLrhQmkfq+GeZqMP
fl+wctiDAMR7iXqo/csAAAFYPvy05wAABAMARjBEAiBEzzuUu3+bH92Mex3D001A
5T7a8zv79nNx6+2HVe/hqgIgZbpH9NGNFPE2SCaMxuJsBD4WqgQQXlyqwMvaK7D8
ViMwDQYJKoZIhvcNAQELBQADggEBAKo+e+jvIsTClup/lcJEDUDYL/Vk3Bwi/+si
wRSqb5aaAlCfuehvIO8sz6PzyH8K+Jy+6WIxdbksg1W2ieRNj33d5yI2J5MBIrKS
Q6xFWzMCl+hI8wZJOa2LeK+lSCS3+WAxYN4tf3lGQLdEkYFTxL+wCHxKrtjxkfcs
EnvHFA4LUCqIAhtd/vaeNFbGVUu90MbBe/RMQ2nKFy2xXf9BecmPbpzZOvoa1wEf
1fzqzdq2jFFyij5RrPj+P6iD3FpjGIi8zAgg5B5s9rVREUexesiEbA/dqQAAnFgG
9a4sNUPcEGAhfydYjgBKCgVpzT6qKYcH8dRAc/axwZIStPmoz2o=
-----END CERTIFICATE-----";
		string cert4 = @"-----BEGIN CERTIFICATE-----
MIIHZzCCBk+gAwIBAgIMTUtbmR9EFuDt0ZILMA0GCSqGSIb3DQEBCwUAMEwxCzAJ
BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSIwIAYDVQQDExlB
bHBoYVNTTCBDQSAtIFNIQTI1NiAtIEcyMB4XDTE2MTAyNzA0MzAyMVoXDTE3MTAy
ODA0MzAyMVowRDEhMB8GA1UECxMYRG9tYWluIENvbnRyb2wgVmFsaWRhdGVkMR8w
HQYDVQQDDBYqLmZhbnBhbnRhZS1tb2JpbGUuY29tMIIBIjANBgkqhkiG9w0BAQEF
AAOCAQ8AMIIBCgKCAQEA5ZbQebE9IVAECcE5tv59jnD7Dj6VS26FBZ1NIt3z6zo5
xmLbOlnE1TmLD/i5b+DdLEnKqJu97c3sNXUKJ0aHQDvaV+X9fYSwYxf5dNOSZnSx
aF9nTKVs43qx0kpkGfU7X5q6ozbHyi0yn6ZS68I+cBvizAKLF9P0BGiZwr6fdGoK
fci2hDKSBUP1jiEaJEz92aGxDkvUiAG72WfPYVDm4uwjaOb9HLLSttbW5z6JauB8
fOG7abda+yG7dTtqRyh5iI626BWxlF1vj5u6nmz+vdCcocx0+unutwryy2jKXZ4n
tSebhe3fxBinCuBIDRzs56joZEmYghgHNkU9N0XCUwIDAQABo4IETzCCBEswDgYD
VR0PAQH/BAQDAgWgMIGJBggrBgEFBQcBAQR9MHswQgYIKwYBBQUHMAKGNmh0dHA6
Ly9zZWN1cmUyLmFscGhhc3NsLmNvbS9jYWNlcnQvZ3NhbHBoYXNoYTJnMnIxLmNy
dDA1BggrBgEFBQcwAYYpaHR0cDovL29jc3AyLmdsb2JhbHNpZ24uY29tL2dzYWxw
aGFzaGEyZzIwVwYDVR0gBFAwTjBCBgorBgEEAaAyAQoKMDQwMgYIKwYBBQUHAgEW
Jmh0dHBzOi8vd3d3Lmdsb2JhbHNpZ24uY29tL3JlcG9zaXRvcnkvMAgGBmeBDAEC
ATAJBgNVHRMEAjAAMD4GA1UdHwQ3MDUwM6AxoC+GLWh0dHA6Ly9jcmwyLmFscGhh
c3NsLmNvbS9ncy9nc2FscGhhc2hhMmcyLmNybDA3BgNVHREEMDAughYqLmZhbnBh
bnRhZS1tb2JpbGUuY29tghRmYW5wYW50YWUtbW9iaWxlLmNvbTAdBgNVHSUEFjAU
BggrBgEFBQcDAQYIKwYBBQUHAwIwHQYDVR0OBBYEFHfXLWauIFTwI1qL9wTQmZZm
F1nDMB8GA1UdIwQYMBaAFPXN1TwIUPlqTzq3l9pWg+Zp0mj3MIICbwYKKwYBBAHW
eQIEAgSCAl8EggJbAlkAdwDd6x0reg1PpiCLga2BaHB+Lo6dAdVciI09EcTNtuy+
zAAAAVgEZzYuAAAEAwBIMEYCIQDZbzWlnUENCsZklpHRFQUjyLr8X1MxvuCFNukn
AQ/xgwIhAMplt1PN/oA+7zhheU3aSPdLNNaJStE7eoQpl9BpXwLuAHUAVhQGmi/X
wuzT9eG9RLI+x0Z2ubyZEVzA75SYVdaJ0N0AAAFYBGc4wwAABAMARjBEAiB8kLUg
w68aopvqunjl1BDK76VozTCXRJ8D48jtJqItjgIgewun+fBOkcKNJxjnop/LHZ89
aGSshQLox3aTnKHxLnEAdgBo9pj4H2SCvjqM7rkoHUz8cVFdZ5PURNEKZ6y7T0/7
xAAAAVgEZzkbAAAEAwBHMEUCIQCUw5Y9bby5XQcKu3gRFrJNzFBRJG3N1EUSs8L4
Oe8MjwIgSfJa3guZ6UXaI3sES79yUaoqrMXIR61hqdTAJP83Sk8AdwCkuQmQtBhY
FIe7E6LMZ3AKPDWYBPkb37jjd80OyA3cEAAAAVgEZzklAAAEAwBIMEYCIQCl2ws2
/Jgz9ujcJJ2yqa/FGeLzcadXroh83x4BcjFKHwIhAOs6n1kPZhJN4snc33X6m4fc
8oGphCBQMNPY6Xo5MnvkAHYA7ku9t3XOYLrhQmkfq+GeZqMPfl+wctiDAMR7iXqo
/csAAAFYBGc8IwAABAMARzBFAiEA8EjQNV1El7h8B4PvjkrWuAARbmIFVDo9oMs6
fNpIiQoCIDv900XOb0o3HntdULxu5wZXS860zxEjvJGVJzR82D1EMA0GCSqGSIb3
DQEBCwUAA4IBAQBTTf99iNpSWO81OlTOuEp9mSusGUtHkvJleFtrEDTg1NIDE4as
gpnUwOfzygwkTAkHm8HeJV2LpBfkA/5fMxstg0vPPvWjWoJHEBBfw69ASLR9ZkJn
ardQRuLS45I+fQEvcIRZWJHrCYAUJCM+RTMrOokleoa+a0qZwt01QgFqia1iIzzG
myjh9Vkf7jDHBIXcKjmCnUqVzTvUxGvJ0jSy2wPnpmC7vDUrSWC8DzJ6/BbY+Wgk
624/M635OK/l7SjiJXxMtdyTHnxsJlksRcBVAHadQpaG+PL+4kBHHcH3FOYdsj7T
9hlKi4TgDDpiQvfTT/qy36Mbhsur/tkdG5U3
-----END CERTIFICATE-----";
		string cert5 = @"-----BEGIN CERTIFICATE-----
MIIHWzCCBkOgAwIBAgIMdEO5HnHrm9lx+5TZMA0GCSqGSIb3DQEBCwUAMEwxCzAJ
BgNVBAYTAkJFMRkwFwYDVQQKExBHbG9iYWxTaWduIG52LXNhMSIwIAYDVQQDExlB
bHBoYVNTTCBDQSAtIFNIQTI1NiAtIEcyMB4XDTE3MDEyMDExMDc0NFoXDTE4MDEy
MTExMDc0NFowSTELMAkGA1UEBhMCVEgxITAfBgNVBAsTGERvbWFpbiBDb250cm9s
IFZhbGlkYXRlZDEXMBUGA1UEAxMOd3d3LmwtcXVpei5jb20wggEiMA0GCSqGSIb3
DQEBAQUAA4IBDwAwggEKAoIBAQC0x+iAnxBjEaB5qMXsvNlCsL/2V77zSQcFBSUo
4Pco1iIjZ7zOQa9xEdhqjmULXV4I73fImQwRgUFyETwLrPvVZkesYq+ULeIiCb9m
Iei9VyYmuIGqxFbt784jrSYwT7pBf32EMQxedRbToJzmngfSAeWKopIYscjKJBnp
LgghfWk7HNbjtfAxBY7vrdJc3yxDY84azamATjjYRT6vXyiav7h3g+/9+F8g2D28
tr0B3gP6p+iEic5Q7rat7Yj6B1G38CaqAHv2ecnKQAyAUEmBgPBRR5gdo2FoQJGR
zLaJaZrR2WeoU2Yvbx3OCNJkdOAD5ksH6Nz5bTi8zgW+bufXAgMBAAGjggQ+MIIE
OjAOBgNVHQ8BAf8EBAMCBaAwgYkGCCsGAQUFBwEBBH0wezBCBggrBgEFBQcwAoY2
aHR0cDovL3NlY3VyZTIuYWxwaGFzc2wuY29tL2NhY2VydC9nc2FscGhhc2hhMmcy
cjEuY3J0MDUGCCsGAQUFBzABhilodHRwOi8vb2NzcDIuZ2xvYmFsc2lnbi5jb20v
Z3NhbHBoYXNoYTJnMjBXBgNVHSAEUDBOMEIGCisGAQQBoDIBCgowNDAyBggrBgEF
BQcCARYmaHR0cHM6Ly93d3cuZ2xvYmFsc2lnbi5jb20vcmVwb3NpdG9yeS8wCAYG
Z4EMAQIBMAkGA1UdEwQCMAAwPgYDVR0fBDcwNTAzoDGgL4YtaHR0cDovL2NybDIu
YWxwaGFzc2wuY29tL2dzL2dzYWxwaGFzaGEyZzIuY3JsMCUGA1UdEQQeMByCDnd3
dy5sLXF1aXouY29tggpsLXF1aXouY29tMB0GA1UdJQQWMBQGCCsGAQUFBwMBBggr
BgEFBQcDAjAdBgNVHQ4EFgQUshflcwpB6bCQDnaHd+HfRqbxhGAwHwYDVR0jBBgw
FoAU9c3VPAhQ+WpPOreX2laD5mnSaPcwggJwBgorBgEEAdZ5AgQCBIICYASCAlwC
WgB2AN3rHSt6DU+mIIuBrYFocH4ujp0B1VyIjT0RxM227L7MAAABWbuPkHsAAAQD
AEcwRQIgCwFBZrxzChiM44ehb7RMlB97VzDNQmBMrj2OkRN2Q3ACIQD70vypKlsz
CMPyK+sJlO3oRfAdbZ75qsA+aqp9uLSqBwB3AFYUBpov18Ls0/XhvUSyPsdGdrm8
mRFcwO+UmFXWidDdAAABWbuPkOEAAAQDAEgwRgIhANrNm2QFjqw30tyNaR6kRiOA
XeKLJ6DlC3f2GkQ6z2phAiEA5LP8RHHALAYvEuO+6ynH0ubelgPuX5rfMJKM3zoZ
AqgAdwC72d+8H4pxtZOUI5eqkntHOFeVCqtS6BqQlmQ2jh7RhQAAAVm7j5QNAAAE
AwBIMEYCIQDJPkkAD8BH4MNiGmVVl+wQu1itZy951NxRBRNPx7sY0wIhAJMg+n4F
3O6zNvPfHOKfmZDxN1BPsUtoh/3f0Yc233vsAHUApLkJkLQYWBSHuxOizGdwCjw1
mAT5G9+443fNDsgN3BAAAAFZu4+TXQAABAMARjBEAiAmjo7CRfc5PZMiI/NI97ar
x9ONN++7Jld/xu5ecizTDAIgLTYwIvFeGY4Z/5k4eMVX3/KyAsToXJalDGO3/OcP
E5MAdwDuS723dc5guuFCaR+r4Z5mow9+X7By2IMAxHuJeqj9ywAAAVm7j5ZEAAAE
AwBIMEYCIQDQ0MgzqoR4eAr8TJ7kyocBaJo1034rWdATfAHkbfNJmgIhAJqQVzSt
xzGuKNDf9u7JSep9RSQpS4n35YFagifL4DA0MA0GCSqGSIb3DQEBCwUAA4IBAQB8
rsaAgveTiDTP8Z2EeDI0rnmZlHrjiLRqdkkp43FDIJNQNXGKNd1PIghhsjG853Q6
X+5oO9Ttl5FYpOMT4OVVZmGf8JdSofpd4Ig9U96AE+uMyiLkNzJVKveZrPsh+L0b
o7EAaFYd+7IOXg6ZnzCUo7gZBhvPCooRVOz8KCq9VZawYMPiApPQ6G3UD0hwuAwL
ErFgARm4gHpEyVaPEIhQdOC024rESkxnvf0wn8v1ADR8BbPoYdP2MjaXXELfT94d
eKrXoP1x8bQNEPlw20+sQs+Ui/hDKP/9zkfJgO3iHUdao42v1HTi3LS+Xdjku96Q
LuQGmlXbCqwCFJhpTUai
-----END CERTIFICATE-----";
		// Each PEM string goes to AndroidHttpsHelper.AddCertificate in turn. The list is fixed at
		// compile time, so changing it requires editing these literals.
		AndroidHttpsHelper.AddCertificate (cert1);
		AndroidHttpsHelper.AddCertificate (cert2);
		AndroidHttpsHelper.AddCertificate (cert3);
		AndroidHttpsHelper.AddCertificate (cert4);
		AndroidHttpsHelper.AddCertificate (cert5);
			// Keeps this object, and any coroutine running on it, alive when LoadVersion calls
			// Application.LoadLevel(1).
			DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// Coroutine that activates logoCompany, waits half of splashscreenTime, then hides it. For
	/// example, a splashscreenTime of 4 shows the logo for 2 seconds.
	/// </summary>
	IEnumerator SpalshScreen ()
	{
		
		logoCompany.SetActive (true);
		// WaitForSeconds uses scaled time, so a Time.timeScale of 0 would hold the logo on screen.
		yield return new WaitForSeconds (splashscreenTime / 2);
		logoCompany.SetActive (false);
	}
	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Opens whatever urlDowloadAndroid holds at click time. That is the Inspector value, or the
	/// server link once LoadVersion has parsed one.
	/// </summary>
	public void OnClick ()
	{
		Application.OpenURL (urlDowloadAndroid);
	}

	/// <summary>
	/// Restarts the game.
	/// </summary>
	public void ReStartGame ()
	{
		// URLManager is reloaded first, so that versionControl is refreshed before the version
		// request reads it.
		URLManager.instance.ReLoadURLManager ();
		// Invoke looks up the method by its string name after 2 seconds. Renaming StartLoadVersion
		// without updating this string makes the call silently do nothing.
		Invoke ("StartLoadVersion", 2);
	}

	public void StartLoadVersion ()
	{
		// Starts LoadVersion as a coroutine on this object. Calling it again while a request is in
		// flight runs a second, independent request.
		StartCoroutine (LoadVersion ());
	}

	/// <summary>
	/// Checks the Https.
	/// </summary>
	/// <returns>The https.</returns>
	IEnumerator CheckHttps ()
	{
		// Posts a fixed form to the ranking endpoint and only prints the outcome. No field or UI
		// element is changed by this coroutine.
		var url = "https://ranking.example/game/game_ranking.php?";

		var form = new WWWForm ();
		form.AddField ("type", "my_data");
		form.AddField ("id_facebook", "000000000000000");

		// Yielding the WWW suspends the coroutine until the request finishes. The using block
		// disposes it afterwards on both branches.
		using (var www = new WWW (url, form)) {
			yield return www;
			// A non-null error marks failure. The response text is still printed, because a server
			// error page may carry a body.
			if (www.error != null) {

				print ("Load Https failed");
				print ("www.error :" + www.error);
				print (www.text);

			} else {
				print ("Load Https  ranking done");

				print (www.text);


			}
		}
	}

	/// <summary>
	/// Nexts the game load level.
	/// </summary>
	public void NextGameLoadLevel ()
	{
		// Loads the scene at build index 1, the same scene the version check loads when play is
		// allowed.
		Application.LoadLevel (1);
	}

	/// <summary>
	/// Loads the version.
	/// </summary>
	/// <returns>The version.</returns>
	public IEnumerator LoadVersion ()
	{

		// Version address from URLManager plus the per-launch tick suffix, e.g. the versionControl
		// string followed by "?p=" and the tick count.
		string loadVersion = URLManager.instance.versionControl + urlTick;
		using (WWW www = new WWW (loadVersion)) {
			yield return www;
			// On a network or HTTP error, the panel shows a fixed connection-failure message and
			// the error is also sent to GoogleAnalyticsV4 as an "Error"/"LoadVersion" event with
			// value 1.
			if (www.error != null) {
				newVersionPanel.SetActive (true);
				detailVersion.text = "ไม่สามารถติดต่อเซิร์ฟเวอร์ โปรดลองใหม่อีกครั้ง";

				Debug.Log ("www.error :" + www.error);
				GoogleAnalyticsV4.instance.LogEvent ("Error", "LoadVersion", www.error, 1);


			} else {
				// MiniJSON returns nested Dictionary<string, object> and List<object> values. The
				// "as" cast yields null when the top level is not a JSON object.
				Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize (www.text) as Dictionary<string, object>;
				// A missing "data" key or an unparseable body is treated like a server closure
				// (see the else branch).
				if (dict != null && dict.ContainsKey ("data")) {
					// Declared outside the loop, so a "close" seen in one entry still blocks a
					// "major" or "detail" in a later entry unless a later "server" value reopens
					// it.
					bool isSvClose = false;

					// Hard casts: a "data" value that is not an array, or an entry that is not an
					// object, throws InvalidCastException and ends the coroutine with no panel
					// change.
					List<object> dataArray = (List<object>)dict ["data"];
					for (int i = 0; i < dataArray.Count; i++) {
						// The keys below are handled in a fixed order within each entry. Because
						// "server" comes before "major" and "detail", a closure in the same entry
						// already suppresses the scene load and the detail text.
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];
						print ("iconversion");
			

						// Compares the server's value with the one saved in PlayerPrefs. When they
						// differ, GameDataManager data is deleted and the new value is saved, so
						// the wipe happens once per new value. With nothing saved yet, GetString
						// returns an empty string, so any non-empty server value triggers the
						// wipe.
						if(subDict.ContainsKey ("iconversion")){
							string _str = subDict ["iconversion"].ToString ();
							print ("_str" + _str);
							print ("PlayerPrefs.GetString " + PlayerPrefs.GetString ("iconversion"));
							if (PlayerPrefs.GetString ("iconversion") != _str) {
								print ("iconversion _str " + _str);
								GameDataManager.instance.DeleteData ();
								PlayerPrefs.SetString ("iconversion", _str);
							}
						}

						// Only the exact string "close" closes the server. Any other value hides
						// the panel and clears isSvClose.
						if (subDict.ContainsKey ("server")) {
							string _str = subDict ["server"].ToString();

							if (_str == "close") {
								newVersionPanel.SetActive (true);
								isSvClose = true;
								detailVersion.text = "ปิดปรับปรุงเซิร์ฟเวอร์ชั่วคราว ลองใหม่อีกครั้งในภายหลัง";
							} else {
								newVersionPanel.SetActive (false);
								isSvClose = false;
							}
						}
						// int.Parse throws FormatException on a non-numeric "major" value, ending
						// the coroutine at that point.
						if (subDict.ContainsKey ("major")) {
							string _str = subDict ["major"].ToString();
							// Example: with majorVersion 2, a server "3" shows the panel and stays
							// on this scene. A "2" or "1" loads scene 1, unless isSvClose is set.
							if (majorVersion < int.Parse (_str)) {
								print (" เล่นไม่ได้ ");
								newVersionPanel.SetActive (true);
							} else {
								if (!isSvClose) {
									Debug.Log ("เล่นไม่ได้");
							
									// The coroutine keeps running after LoadLevel is called,
									// because the object survives scene loads. That is why the
									// panel is hidden on the next line and the remaining keys are
									// still parsed.
									Application.LoadLevel (1);
									newVersionPanel.SetActive (false);
								} 

							}
						}

						if (subDict.ContainsKey ("minor")) {
							string _str = subDict ["minor"].ToString();
						}

						if (subDict.ContainsKey ("ban")) {
							string _str = subDict ["ban"].ToString();
						}

						// The server's general message replaces the panel text only while the
						// server is open. This can overwrite a connection message set earlier.
						if (subDict.ContainsKey ("detail")) {
							string _str = subDict ["detail"].ToString();
							if (!isSvClose) {
								detailVersion.text = _str.ToString ();
							} 
						}

						// The maintenance-specific message applies only while closed, and only if
						// non-empty. Otherwise the built-in maintenance text set under "server"
						// stays.
						if (subDict.ContainsKey ("detailsv")) {
							string _str = subDict ["detailsv"].ToString();
							print (_str);
							if (isSvClose) {
								if (!string.IsNullOrEmpty (_str)) {
									detailVersion.text = _str.ToString ();
								}

							} 
						}

						if (subDict.ContainsKey ("image_default")) {
							string _str = subDict ["image_default"].ToString();
						}

						if (subDict.ContainsKey ("link_default")) {
							string _str = subDict ["link_default"].ToString();
						}
						// The store links are overwritten only when their keys are present, and
						// are kept on the instance for OnClick to use.
						if (subDict.ContainsKey ("link_ios")) {
							string _str = subDict ["link_ios"].ToString();
							urlDowloadIos = _str;
						}
						if (subDict.ContainsKey ("link_android")) {
							string _str = subDict ["link_android"].ToString();
							urlDowloadAndroid = _str;
						}
						// Any other value leaves the flag as it was, so it keeps true once set
						// during this session.
						if (subDict.ContainsKey ("brokenarrow")) {
							string _str = subDict ["brokenarrow"].ToString();
							if (_str =="brokenarrow" || _str =="forWin") {
								brokenarrow = true;	
							}
						}
					}

				} else {
					// The same fixed maintenance message used for "server":"close" is shown here,
					// so a malformed response looks like a closure to the player.
					newVersionPanel.SetActive (true);

					detailVersion.text = "ปิดปรับปรุงเซิร์ฟเวอร์ชั่วคราว ลองใหม่อีกครั้งในภายหลัง";
				}
			}
		}
	}

	/// <summary>
	/// Fetches the fixed version.example file instead of URLManager's address, with no tick suffix.
	/// The response is handled the same way as in LoadVersion.
	/// </summary>
	public IEnumerator LoadVersionSSS ()
	{
		Debug.Log ("LoadVersionSSS");
		// No urlTick is appended here, so every call requests the identical URL.
		string loadVersion = "https://version.example/version/fanversion.txt";
		using (WWW www = new WWW (loadVersion)) {
			yield return www;
			// Shows the same connection-failure text as LoadVersion, but only logs locally. No
			// analytics event is sent from this path.
			if (www.error != null) {
				newVersionPanel.SetActive (true);
				detailVersion.text = "ไม่สามารถติดต่อเซิร์ฟเวอร์ โปรดลองใหม่อีกครั้ง";

				Debug.Log ("www.error version.example:" + www.error);


			} else {
				Debug.Log ("No error version.example:");
				// The same MiniJSON parse and null check. A body that is not a JSON object with
				// "data" falls to the maintenance message.
				Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize (www.text) as Dictionary<string, object>;
				if (dict != null && dict.ContainsKey ("data")) {
					bool isSvClose = false;

					List<object> dataArray = (List<object>)dict ["data"];
					// Entries are processed in order with the shared isSvClose flag, exactly as in
					// LoadVersion, including the hard casts on "data" and each entry.
					for (int i = 0; i < dataArray.Count; i++) {
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];
						print ("iconversion");


						if (subDict.ContainsKey ("iconversion")) {
							string _str = subDict ["iconversion"].ToString ();
							print ("_str" + _str);
							print ("PlayerPrefs.GetString " + PlayerPrefs.GetString ("iconversion"));
							// The same one-time wipe per new server value, shared through the same
							// PlayerPrefs key as LoadVersion. Whichever method sees a new value
							// first does the deletion.
							if (PlayerPrefs.GetString ("iconversion") != _str) {
								print ("iconversion _str " + _str);
								GameDataManager.instance.DeleteData ();
								PlayerPrefs.SetString ("iconversion", _str);
							}
						}

						if (subDict.ContainsKey ("server")) {
							string _str = subDict ["server"].ToString ();

							if (_str == "close") {
								newVersionPanel.SetActive (true);
								isSvClose = true;
								detailVersion.text = "ปิดปรับปรุงเซิร์ฟเวอร์ชั่วคราว ลองใหม่อีกครั้งในภายหลัง";
							} else {
								newVersionPanel.SetActive (false);
								isSvClose = false;
							}
						}
						if (subDict.ContainsKey ("major")) {
							string _str = subDict ["major"].ToString ();
							// A non-numeric "major" throws here too. A greater server major blocks
							// play, and otherwise scene 1 loads unless the server is closed.
							if (majorVersion < int.Parse (_str)) {
								print (" เล่นไม่ได้ ");
								newVersionPanel.SetActive (true);
							} else {
								// This depends on "server" having been read earlier in the loop.
								// If "server":"close" arrives in a later entry than "major", the
								// scene load has already been requested.
								if (!isSvClose) {
									Debug.Log ("เล่นไม่ได้");

									Application.LoadLevel (1);
									newVersionPanel.SetActive (false);
								} 

							}
						}

						if (subDict.ContainsKey ("minor")) {
							string _str = subDict ["minor"].ToString ();
						}

						if (subDict.ContainsKey ("ban")) {
							string _str = subDict ["ban"].ToString ();
						}

						if (subDict.ContainsKey ("detail")) {
							string _str = subDict ["detail"].ToString ();
							if (!isSvClose) {
								detailVersion.text = _str.ToString ();
							} 
						}

						if (subDict.ContainsKey ("detailsv")) {
							string _str = subDict ["detailsv"].ToString ();
							print (_str);
							if (isSvClose) {
								if (!string.IsNullOrEmpty (_str)) {
									detailVersion.text = _str.ToString ();
								}

							} 
						}

						if (subDict.ContainsKey ("image_default")) {
							string _str = subDict ["image_default"].ToString ();
						}

						if (subDict.ContainsKey ("link_default")) {
							string _str = subDict ["link_default"].ToString ();
						}
						if (subDict.ContainsKey ("link_ios")) {
							string _str = subDict ["link_ios"].ToString ();
							urlDowloadIos = _str;
						}
						if (subDict.ContainsKey ("link_android")) {
							string _str = subDict ["link_android"].ToString ();
							urlDowloadAndroid = _str;
						}
						if (subDict.ContainsKey ("brokenarrow")) {
							string _str = subDict ["brokenarrow"].ToString ();
							// The same two accepted values as LoadVersion. Both methods set the
							// same instance flag.
							if (_str == "brokenarrow" || _str == "forWin") {
								brokenarrow = true;	
							}
						}
					}

				} else {
					// Missing "data" or a non-object body shows the maintenance message and leaves
					// every other field unchanged.
					newVersionPanel.SetActive (true);

					detailVersion.text = "ปิดปรับปรุงเซิร์ฟเวอร์ชั่วคราว ลองใหม่อีกครั้งในภายหลัง";
				}
			}
		}
	}

}
