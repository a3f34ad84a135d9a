/*
 * WebClient that gives every request a timeout in milliseconds, 30000 unless another value is
 * passed in.
 */
using System.Net;
using System;

public class EpicWebClient : WebClient
{
    int timeout;

    public EpicWebClient() : this(30000) { }
    public EpicWebClient(int timeout)
    {
        this.timeout = timeout;
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
        var result = base.GetWebRequest(address);
        if (result != null)
            result.Timeout = timeout;
        return result;
    }
}
