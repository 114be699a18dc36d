/*
 * Pairs a WebRequest with the callback that takes a string; html starts empty.
 */
using System.Net;
using System;


internal struct HttpGetStringQueueInfo
{
    public System.Net.WebRequest request;
    public System.Action<string> action;
    public string html;

    public HttpGetStringQueueInfo(System.Net.WebRequest rs, System.Action<string> a)
    {
        action = a;
        request = rs;
        html = string.Empty;
    }
}
